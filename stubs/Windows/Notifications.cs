// Stand-in for Windows' notification platform (Windows.UI.Notifications, WinRT, Windows only):
// Show prints the toast on the console and keeps it; the caller can then act on a shown toast as
// the user (Activate, Dismiss) or as the system (Fail), which raises that toast's event with the
// toast as sender, as Windows does.
using System;
using System.Collections.Generic;
using Windows.Data.Xml.Dom;
using Windows.Foundation;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.UI.Notifications
{
    public enum ToastTemplateType
    {
        ToastText02
    }

    public static class ToastNotificationManager
    {
        public static ToastNotifier CreateToastNotifier(string applicationId)
        {
            return new ToastNotifier(applicationId);
        }

        /// <summary>
        /// ToastText02: a title and a message, the binding's two text elements.
        /// </summary>
        public static XmlDocument GetTemplateContent(ToastTemplateType type)
        {
            XmlDocument content = new XmlDocument();
            content.Document.LoadXml("<toast><visual><binding template=\"" + type + "\"><text id=\"1\"></text><text id=\"2\"></text></binding></visual></toast>");
            return content;
        }
    }

    public sealed class ToastNotifier
    {
        /// <summary>
        /// Every toast shown in this process, oldest first.
        /// </summary>
        public static readonly List<ToastNotification> Shown = new List<ToastNotification>();

        private readonly string applicationId;

        internal ToastNotifier(string applicationId)
        {
            this.applicationId = applicationId;
        }

        public void Show(ToastNotification notification)
        {
            System.Xml.XmlDocument toast = notification.Content.Document;
            System.Xml.XmlNodeList texts = toast.GetElementsByTagName("text");
            string duration = toast.DocumentElement.GetAttribute("duration");
            Console.WriteLine("[toast {0}] {1}: {2} (duration {3})", applicationId, texts[0].InnerText, texts[1].InnerText,
                duration == "" ? "default" : duration);
            Shown.Add(notification);
        }
    }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; }

        public event TypedEventHandler<ToastNotification, object> Activated;

        public event TypedEventHandler<ToastNotification, ToastDismissedEventArgs> Dismissed;

        public event TypedEventHandler<ToastNotification, ToastFailedEventArgs> Failed;

        /// <summary>
        /// The user clicks the toast.
        /// </summary>
        public void Activate()
        {
            Activated?.Invoke(this, null);
        }

        /// <summary>
        /// The user closes the toast.
        /// </summary>
        public void Dismiss()
        {
            Dismissed?.Invoke(this, new ToastDismissedEventArgs());
        }

        /// <summary>
        /// The system fails to show the toast.
        /// </summary>
        public void Fail()
        {
            Failed?.Invoke(this, new ToastFailedEventArgs());
        }
    }

    public sealed class ToastDismissedEventArgs
    {
    }

    public sealed class ToastFailedEventArgs
    {
    }
}
