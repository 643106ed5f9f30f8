/*
 * Forwards UI requests from account code to whichever presentation layer subscribes to these
 * static events. Each public method raises one event with its arguments and does nothing when no
 * one has subscribed. Any exception a handler throws is caught and logged, so the caller keeps
 * running. Nothing is queued or replayed, so subscribers must attach before the calls they need to
 * see.
 */
using System;

using BraroNia.Services.Core.Libs;

namespace BraroNia.Services.Accounts.Utils
{
    public static class CommonUiUtil
    {
        /// <summary>
        /// The generic sender of each Show or Hide method arrives here boxed as object; the float
        /// is destoryTime, which defaults to 3 in ShowLoadingWindow.
        /// </summary>
        public static event System.Action<object, float, string> ShowLoadingAction;
        public static event System.Action<object> HideLoadingAction;
        /// <summary>
        /// Carries separate confirm and cancel callbacks plus the DialogOption; both
        /// ShowDialogWindow overloads that take a DialogOption raise this one event.
        /// </summary>
        public static event System.Action<object, string, string, System.Action, System.Action, DialogOption> ShowDialogAction;
        /// <summary>
        /// Each button arrives as a (string, Action) pair, so subscribers get the label as well as
        /// the callback.
        /// </summary>
        public static event System.Action<object, string, string, (string,System.Action), (string,System.Action)> ShowNewDialogAction;
        public static event System.Action<object, string, float> ShowMsgAction;
        public static event System.Action<float> WaitSmsTextAction;
        public static event System.Action<string> OpenUrlAction;
        /// <summary>
        /// Subscribers receive the Action itself; nothing here stores it, so an Action passed while
        /// no one is subscribed is lost.
        /// </summary>
        public static event System.Action<System.Action> FocusCheckAction;
        public static event System.Action ApplicationQuit;
        
        public static event Action<string> OpenScene;

        /// <summary>
        /// The try/catch guards only the handlers. If one of several subscribers throws, the later
        /// ones in the invocation list are not called, and the error goes to LogHelper instead of
        /// the caller. Every method below follows the same pattern.
        /// </summary>
        public static void ShowLoadingWindow<T>(T t, float destoryTime = 3, string extra = "")
        {
            try
            {
                ShowLoadingAction?.Invoke(t, destoryTime, extra);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"ShowLoadingWindow Get Err:{e}");
            }
        }

        public static void HideLoadingWindow<T>(T t)
        {
            try
            {
                HideLoadingAction?.Invoke(t);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"HideLoadingWindow Get Err:{e}");
            }
        }

        public static void ShowDialogWindow<T>(T t, string title, string content, System.Action onConfirm, System.Action onCancel, DialogOption hideConfirmOrCancel = DialogOption.Both)
        {
            try
            {
                ShowDialogAction?.Invoke(t, title, content, onConfirm, onCancel, hideConfirmOrCancel);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"ShowDialogAction Get Err:{e}");
            }
        }
        
        /// <summary>
        /// Only Item2 of each pair is forwarded to ShowDialogAction; the strings are not passed on.
        /// A call with exactly five arguments binds to the overload below instead, because C#
        /// prefers the candidate that needs no default filled in. Pass a DialogOption explicitly to
        /// reach this one.
        /// </summary>
        public static void ShowDialogWindow<T>(T t, string title, string content, (string,System.Action) onConfirm, (string,System.Action) onCancel, DialogOption hideConfirmOrCancel = DialogOption.Both)
        {
            try
            {
                ShowDialogAction?.Invoke(t, title, content, onConfirm.Item2, onCancel.Item2, hideConfirmOrCancel);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"ShowDialogAction Get Err:{e}");
            }
        }
        
        /// <summary>
        /// Raises ShowNewDialogAction rather than ShowDialogAction and passes both tuples whole.
        /// </summary>
        public static void ShowDialogWindow<T>(T t, string title, string content, (string,System.Action) btnStr2OnConfirm, (string,System.Action) btnStr2OnCancel)
        {
            try
            {
                ShowNewDialogAction?.Invoke(t, title, content, btnStr2OnConfirm, btnStr2OnCancel);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"ShowNewDialogWindow Get Err:{e}");
            }
        }

        public static void ShowMsg<T>(T t, string msg, float seconds =4)
        {
            try
            {
                ShowMsgAction?.Invoke(t, msg, seconds);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"ShowMsg Get Err:{e}");
            }
        }

        public static void SetWaitSmsText(float waitSeconds)
        {
            try
            {
                WaitSmsTextAction?.Invoke(waitSeconds);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"SetWaitSmsText Get Err:{e}");
            }
        }
        
        public static void OpenUlr(string url)
        {
            try
            {
                OpenUrlAction?.Invoke(url);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"OpenUlr Get Err:{e}");
            }
        }
        
        /// <summary>
        /// Raises FocusCheckAction with the given Action as its argument; what is done with it is
        /// up to the subscribers.
        /// </summary>
        public static void AddFocusCheckAction(Action action)
        {
            try
            {
                FocusCheckAction?.Invoke(action);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"AddFocusCheckAction Get Err:{e}");
            }
        }
        
        public static void OnApplicationQuit()
        {
            try
            {
                ApplicationQuit?.Invoke();
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"ApplicationQuit Get Err:{e}");
            }
        }

        public static void OnOpenScene(string sceneName)
        {
            try
            {
                OpenScene?.Invoke(sceneName);
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError($"OpenScene Get Err:{e}");
            }
        }


        /// <summary>
        /// Nested in CommonUiUtil, so outside code names it CommonUiUtil.DialogOption; Both is used
        /// when a ShowDialogWindow caller omits it.
        /// </summary>
        public enum DialogOption
        {
            Both,
            OnlyDisAgreeBtn,
            OnlyAgreeBtn,
        }
    }

    }
