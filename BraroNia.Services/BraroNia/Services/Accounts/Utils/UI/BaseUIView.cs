/*
 * Base for account UI views: it tracks Active, initializes once on demand, registers with
 * ViewManager on show, removes itself on hide and hides on a go-back event.
 */
using UnityEngine;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class BaseUIView : MonoBehaviour, IView
    {
        public virtual bool Active { get; set; }
        protected bool hasInitView;

        public virtual void Awake()
        {
            // ShowView or HideView can run on an inactive object before Awake, so each entry point
            // checks hasInitView; an override of InitView that skips base runs again on every
            // call.
            if (!hasInitView)
            {
                InitView();
            }
        }

        public virtual void InitView()
        {
            hasInitView = true;
        }

        public virtual void ShowView(params object[] objects)
        {
            Active = true;

            if (!hasInitView)
            {
                InitView();
            }

            ViewManager.PushView(this);

            gameObject.SetActive(true);
        }

        public virtual void HideView(params object[] objects)
        {
            Active = false;

            if (!hasInitView)
            {
                InitView();
            }

            ViewManager.RemoveView(this);

            gameObject.SetActive(false);
        }

        public virtual bool OnEvent(NavigationEvent navigationEvent)
        {
            if (navigationEvent == NavigationEvent.GoBackEvent)
            {
                HideView();
            }

            // Returns true for every event, go-back or not.
            return true;
        }
    }
}
