using System;

namespace BraroNia.Services.Accounts.Utils
{
    /// <summary>
    /// Runs an action on the main thread; EventSystem broadcasts through it when asked to.
    /// </summary>
    public interface ILoom
    {
        void RunOnMainThread(Action action);
    }
}
