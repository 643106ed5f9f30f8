using UnityEngine;

namespace BraroNia.Common.UI
{
    /// <summary>
    /// The SDK's loading indicator: a node on the SDK canvas, shown while the SDK waits on the
    /// network.
    /// </summary>
    public class LoadingManager : MonoBehaviour
    {
        private static LoadingManager m_instance;

        public static LoadingManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    var go = new GameObject { name = "SDKLoading" };
                    go.transform.SetParent(CommonUIUtils.GetSDKCanvas().transform, false);
                    m_instance = go.AddComponent<LoadingManager>();
                    go.SetActive(false);
                }
                return m_instance;
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
