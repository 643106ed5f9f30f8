namespace BraroNia.Services.Accounts.Utils.UI
{
    /// <summary>
    /// A screen that ViewManager keeps on its stack and hands navigation events to.
    /// </summary>
    public interface IView
    {
        /// <summary>True when the view has handled the event.</summary>
        bool OnEvent(NavigationEvent navigationEvent);
    }

    public enum NavigationEvent
    {
        GoBackEvent,
    }
}
