/*
 * Shows toasts through the wrapper, then checks the XML it builds and how activating, dismissing
 * and failing reach the callbacks. Each callback call is logged into calls.
 */
using System;
using System.Collections.Generic;
using ToastNotificationsLib;
using Windows.UI.Notifications;
using Xunit;

namespace Tests
{
    public class ToastTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty log.
        /// </summary>
        private readonly List<string> calls = new List<string>();

        private ToastNotificationWrapper Wrapper()
        {
            ToastNotificationWrapper wrapper = new ToastNotificationWrapper();
            wrapper.SetCallbacks(new Action<object, EventArgs>((ev, args) => calls.Add("activated " + ev)),
                new Action<object, EventArgs>((ev, args) => calls.Add("dismissed " + ev.GetType().Name)),
                new Action<object, EventArgs>((ev, args) => calls.Add("failed " + ev)));
            return wrapper;
        }

        /// <summary>
        /// ToastNotifier.Shown keeps every toast from earlier tests, so the last one is the toast
        /// just shown.
        /// </summary>
        private static ToastNotification Shown => ToastNotifier.Shown[ToastNotifier.Shown.Count - 1];

        [Fact]
        public void ToastCarriesTitleMessageAndDuration()
        {
            ToastNotificationWrapper wrapper = Wrapper();

            wrapper.ShowNotification("Update", "A new version is ready.", false, 1);
            Assert.Contains("<text id=\"1\">Update</text><text id=\"2\">A new version is ready.</text>", Shown.Content.GetXml());
            // A short toast leaves out the duration attribute entirely, while a long one puts it
            // on the root element.
            Assert.DoesNotContain("duration", Shown.Content.GetXml());

            wrapper.ShowNotification("Update", "Again.", true, 2);
            Assert.StartsWith("<toast duration=\"long\">", Shown.Content.GetXml());
        }

        [Fact]
        public void ActivatingGivesTheEventNumberOnce()
        {
            Wrapper().ShowNotification("t", "m", false, 7);

            Shown.Activate();
            Shown.Activate();

            // The second activation gives -1, so the event number is handed over only once.
            Assert.Equal(new[] { "activated 7", "activated -1" }, calls);
        }

        [Fact]
        public void DismissingAndFailingCallTheirCallbacks()
        {
            ToastNotificationWrapper wrapper = Wrapper();

            wrapper.ShowNotification("t", "m", false, 8);
            Shown.Dismiss();
            wrapper.ShowNotification("t", "m", false, 9);
            Shown.Fail();

            // Dismissing gets a plain object, while failing gets the toast's own number.
            Assert.Equal(new[] { "dismissed Object", "failed 9" }, calls);
        }

        [Fact]
        public void WithoutCallbacksNothingThrows()
        {
            // No callbacks are set, so the test passes as long as none of the three actions
            // throws.
            new ToastNotificationWrapper().ShowNotification("t", "m", false, 1);

            Shown.Activate();
            Shown.Dismiss();
            Shown.Fail();
        }
    }
}
