using System.Linq;
using BraroNia.Services.Accounts.MEC;
using BraroNia.Services.Accounts.Utils.UI;
using TMPro;
using UnityEngine.UI;

namespace BraroNia.Services.Accounts.Sdk.UI
{
    /// <summary>
    /// Remove button inside a dropdown item row. It deletes that row's option, then hides and
    /// reopens the list.
    /// </summary>
    public class DropDownItemRemove : BaseUIView
    {
        public Button Button;
        /// <summary>
        /// Static, as the rows cloned from the template share it; a row's click points it at the
        /// row's own dropdown first.
        /// </summary>
        private static TMP_Dropdown _dropdown;

        public override void InitView()
        {
            Button = transform.GetComponent<Button>();
      Button.onClick.AddListener(RemoveDropDownItem);
            base.InitView();
        }

        public DropDownItemRemove SetDropDown(TMP_Dropdown dropdown)
        {
            _dropdown = dropdown;
            return this;
        }

        private void RemoveDropDownItem()
        {
            _dropdown = GetComponentInParent<TMP_Dropdown>();
            UnityEngine.Debug.LogError("before remove:" + string.Join(",",  _dropdown.options.Select(a=>a.text)));
            // The option index is the row's sibling index minus one, so exactly one other child
            // must come before the option rows.
            _dropdown.options.RemoveAt(transform.parent.GetSiblingIndex()-1);
            UnityEngine.Debug.LogError(string.Join(",",  _dropdown.options.Select(a=>a.text)));
            _dropdown.Hide();
            // 200ms 之后再重新显示, Timing.CallDelayed 防止 dropdown incorrect 新增的 canvas sort 导致图层层级显示问题. 
            Timing.CallDelayed(0.2f, () =>
            {
                _dropdown.Show();
            });
        }
    }
}
