/*
 * Shows two-line Windows toast notifications and reports what becomes of each through delegates
 * the caller supplies. Each toast is paired with the caller's event number in a shared list. The
 * activated and failed handlers look up that pairing, pass the number (or -1 when none matches) to
 * their delegate, and then drop the pairing. The dismissed handler drops the pairing without
 * passing the number on.
 */
using System;
using System.Collections.Generic;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace ToastNotificationsLib
{
    public class ToastNotificationWrapper
    {
        private class ToastToEventType
        {
            public ToastToEventType(ToastNotification toast, int eventType)
            {
                Toast = toast;
                EventType = eventType;
            }

            public ToastNotification Toast { get; set; }
            public int EventType { get; set; }
        }


        private const string APP_ID = "Intel.IMSS";
        private Delegate _toastActivated = null;
        private Delegate _toastDismissed = null;
        private Delegate _toastFailed = null;
        private ToastNotifier _notifier;

        /// <summary>
        /// Pairings of shown toasts with their event numbers. Every access is locked because the
        /// toast event handlers touch it from other threads.
        /// </summary>
        private List<ToastToEventType> _toastToEventType;

        public ToastNotificationWrapper()
        {
            _notifier = ToastNotificationManager.CreateToastNotifier(APP_ID);
            _toastToEventType = new List<ToastToEventType>();
        }

        /// <summary>
        /// A delegate left null is skipped when its event fires. Each delegate is called through
        /// DynamicInvoke with two arguments, so its parameters must accept them.
        /// </summary>
        public void SetCallbacks(Delegate toastActivated, Delegate toastDismissed, Delegate toastFailed)
        {
            _toastActivated = toastActivated;
            _toastDismissed = toastDismissed;
            _toastFailed = toastFailed;
        }

        public void ShowNotification(string title, string msg, bool longDuration, int eventType)
        {
            // The ToastText02 template holds two text elements: index 0 receives the title and
            // index 1 receives the message.
            XmlDocument toastXml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText02);
            XmlNodeList toastElements = toastXml.GetElementsByTagName("text");
            toastElements[0].AppendChild(toastXml.CreateTextNode(title));
            toastElements[1].AppendChild(toastXml.CreateTextNode(msg));

            // Without this attribute the toast keeps its default short duration.
            if (longDuration)
            {
                XmlElement toastNode = (XmlElement)toastXml.GetElementsByTagName("toast")[0];
                toastNode.SetAttribute("duration", "long");
            }

            ToastNotification toast = new ToastNotification(toastXml);
            toast.Activated += toast_Activated;
            toast.Dismissed += toast_Dismissed;
            toast.Failed += toast_Failed;
            // The pairing is stored before Show so that an event raised for this toast can find
            // its event number. The events come on worker threads, so the list is locked.
            lock (_toastToEventType)
            {
                _toastToEventType.Add(new ToastToEventType(toast, eventType));
            }
            _notifier.Show(toast);
        }

        private void toast_Failed(ToastNotification sender, ToastFailedEventArgs args)
        {
            ToastToEventType ev;
            lock (_toastToEventType)
            {
                // A pairing is matched by comparing the toast's Content with ==. The lock is
                // released before the callback runs, so the callback never holds it.
                ev = _toastToEventType.Find(t => t.Toast.Content == sender.Content);
            }
            if (_toastFailed != null)
            {
                _toastFailed.DynamicInvoke(ev == null ? -1 : ev.EventType, new EventArgs());
            }
            lock (_toastToEventType)
            {
                // When no pairing matched, ev is null and Remove leaves the list unchanged.
                _toastToEventType.Remove(ev);
            }
        }

        private void toast_Dismissed(ToastNotification sender, ToastDismissedEventArgs args)
        {
            lock (_toastToEventType)
            {
                // The pairing is removed before the callback, which receives a new object instead
                // of the event number.
                _toastToEventType.Remove(_toastToEventType.Find(t => t.Toast.Content == sender.Content));
            }
            if (_toastDismissed != null)
            {
                _toastDismissed.DynamicInvoke(new object(), new EventArgs());
            }
        }

        private void toast_Activated(ToastNotification sender, object args)
        {
            ToastToEventType ev;
            lock (_toastToEventType)
            {
                ev = _toastToEventType.Find(t => t.Toast.Content == sender.Content);
            }
            if (_toastActivated != null)
            {
                // The callback receives -1 when no stored pairing matched the sender.
                _toastActivated.DynamicInvoke(ev == null ? -1 : ev.EventType, new EventArgs());
            }
            lock (_toastToEventType)
            {
                _toastToEventType.Remove(ev);
            }
        }
    }
}
