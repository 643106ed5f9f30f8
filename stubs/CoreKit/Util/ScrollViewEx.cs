// Stand-in for CoreKit's recycling list view (CoreKit.Util.ScrollView.ScrollViewEx): a ScrollRect whose rows are clones
// of one template, filled by the owner's update function. No renderer, so every row the count asks for is kept under
// the content, top to bottom at the sizes the size function gives; rows beyond the count go back to the pool, inactive.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace CoreKit.Util.ScrollView
{
    public class ScrollViewEx : ScrollRect
    {
        public RectTransform itemTemplate;
        int poolSize, pageSize;
        Action<int, RectTransform> updateFunc;
        Func<int, Vector2> itemSizeFunc;
        Func<int> itemCountFunc;

        public void SetDefaultPoolSize(int size) => poolSize = size;
        public void SetDefaultPageSize(int size) => pageSize = size;
        public void SetUpdateFunc(Action<int, RectTransform> func) => updateFunc = func;
        public void SetItemSizeFunc(Func<int, Vector2> func) => itemSizeFunc = func;
        public void SetItemCountFunc(Func<int> func) => itemCountFunc = func;

        /// <summary>Rebuilds every row; resetPosition scrolls back to the top.</summary>
        public void UpdateData(bool resetPosition)
        {
            Fill();
            if (resetPosition) verticalNormalizedPosition = 1f;
        }

        /// <summary>Refills the rows for a changed count, keeping the scroll position unless asked to reset it.</summary>
        public void UpdateDataIncrementally(bool resetPosition) => UpdateData(resetPosition);

        void Fill()
        {
            int count = itemCountFunc?.Invoke() ?? 0;
            while (content.childCount < Math.Max(count, Math.Min(poolSize, pageSize)))
                Object.Instantiate(itemTemplate.gameObject, content).SetActive(false);
            float y = 0;
            for (int i = 0; i < content.childCount; i++)
            {
                var row = (RectTransform)content.GetChild(i);
                row.gameObject.SetActive(i < count);
                if (i >= count) continue;
                var size = itemSizeFunc?.Invoke(i) ?? itemTemplate.sizeDelta;
                row.sizeDelta = size;
                row.anchoredPosition = new Vector2(0, -y);
                y += size.y;
                updateFunc?.Invoke(i, row);
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, y);
        }
    }
}
