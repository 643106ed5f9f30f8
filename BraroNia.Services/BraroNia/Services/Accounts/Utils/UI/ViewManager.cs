/*
 * Holds static, app-wide view bookkeeping: a stack of pushed views plus a list of persistent
 * views, and routes navigation events through them. RunNavigationEvent offers an event to the
 * stacked views from top to bottom, then to the persistent views in insertion order, and stops at
 * the first that returns true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BraroNia.Services.Accounts.Utils.UI
{
    public class ViewManager
    {
        //非persist的用推入弹出方式出现，persist的界面常驻而不影响非persist的界面
        private static Stack<IView> ShowingViews = new Stack<IView>();
        private static IList<IView> PersistViews = new List<IView>();
        
        public static void PushView(IView view)
        {
            ShowingViews.Push(view);
        }
        
        /// <summary>
        /// Pop and Peek throw InvalidOperationException on an empty stack, so check
        /// IsViewStackEmpty first.
        /// </summary>
        public static IView PopView()
        {
            return ShowingViews.Pop();
        }
        public static IView PeekView()
        {
            return ShowingViews.Peek();
        }
        public static void RemoveView(IView view)
        {
            // Drops every entry equal to view. Reverse is needed because the new stack pushes in
            // enumeration order, and without it the order would flip.
            ShowingViews = new Stack<IView>(ShowingViews.Where(a => a != view).Reverse());
        }
        public static bool ExistPersistView(IView view)
        {
            return PersistViews.Contains(view);
        }
        
        public static void AddPersistView(IView view)
        {
            if (!ExistPersistView(view))
            {
                PersistViews.Add(view);
            }
        }
        
        public static void RemovePersistView(IView view)
        {
            PersistViews.Remove(view);
        }
        
        public static bool RunNavigationEvent(NavigationEvent navigationEvent)
        {
            // Iterates a copy, top first, so a handler may push, pop or remove views without
            // breaking the loop; a view that throws is logged and the next one is tried.
            foreach(var showingView in new Stack<IView>(ShowingViews.Reverse()))
            {
                try
                {
                    if (showingView.OnEvent(navigationEvent))
                        return true;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }

            }

            foreach (var persistView in new List<IView>(PersistViews))
            {
                try
                {
                    if (persistView.OnEvent(navigationEvent))
                        return true;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }
            }
            return false;
        }

        public static bool IsViewStackEmpty()
        {
            return ShowingViews.Count <= 0;
        }
    }
}
