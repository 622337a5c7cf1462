/*
 * Prints what the feature checks report for this machine, then shows one toast whose text follows
 * the support result. It then activates the newest toast in ToastNotifier.Shown, so the activated
 * callback runs as if the user had clicked it.
 */
using System;
using NB_Support;
using ToastNotificationsLib;
using UC_Dynamic;
using Windows.UI.Notifications;

namespace Example
{
    /// <summary>
    /// Checks this notebook from the registry, then shows a toast and clicks it.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            Console.WriteLine("Marketing name:   " + Features.GetMarketingName());
            Console.WriteLine("CPU generation:   " + Features.GetIntelProcessorGeneration());
            bool supported = Features.IsSupport();
            // The reason is read only after IsSupport has run, because the tests show IsSupport
            // leaves it describing its refusal.
            Console.WriteLine("Supported:        " + supported + (supported ? "" : " (" + Features.Reason_NotSupportDcCcBcBp + ")"));
            Console.WriteLine("UI platform:      " + Features.GetUiPlatform());
            Console.WriteLine("Center supported: " + Features.IsSupportPelravelCenter());
            Console.WriteLine("Language:         " + C_Localization.GetCurrentUILanguageResourceName());

            ToastNotificationWrapper toasts = new ToastNotificationWrapper();
            // The callbacks go in the order activated, dismissed, failed. The activated one gets
            // the event number given to ShowNotification as its first argument.
            toasts.SetCallbacks(new Action<object, EventArgs>((ev, args) => Console.WriteLine("Activated, event " + ev)),
                new Action<object, EventArgs>((ev, args) => Console.WriteLine("Dismissed")),
                new Action<object, EventArgs>((ev, args) => Console.WriteLine("Failed, event " + ev)));
            // false keeps the default short duration, and 1 is the event number that the activated
            // callback prints.
            toasts.ShowNotification("Notebook check", supported ? "This notebook is supported." : "This notebook is not supported.", false, 1);

            // Click the toast as the user would, through the stand-in for Windows' notifications.
            ToastNotifier.Shown[ToastNotifier.Shown.Count - 1].Activate();
        }
    }
}
