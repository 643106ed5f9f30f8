using UnityEngine;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class AccountServiceAutoDestroy : MonoBehaviour
    {
        // Start is called before the first frame update
        private void Start()
        {
            OnTaken();
        }

        public float d_time = 1f; //注意 必须大于等于0 不然的话 方法就不调用

        private void DoDestory()
        {
            Destroy(gameObject);
        }

        public void OnTaken()
        {
            // The IsInvoking guard stops repeated calls from stacking timers. A negative d_time
            // schedules nothing.
            if (d_time >= 0 && !IsInvoking("DoDestory"))
            {
                Invoke("DoDestory", d_time); //调用延时方法
            }
        }

        public void CancelDestroy()
        {
            CancelInvoke("DoDestory");
        }
    }
}
