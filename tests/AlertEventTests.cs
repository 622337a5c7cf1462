/*
 * Checks that the event provider subscribes to the source's connection point for _IUNSAlertEvents,
 * passes each alert to the handlers still attached, and drops its subscription on Dispose.
 * AlertSource plays both connection point container and connection point. It records the interface
 * asked for and keeps the sinks by cookie, so the test can raise alerts and see what remains
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using AMT_COM_InterfaceLib;
using Xunit;

namespace Tests
{
    public class AlertEventTests
    {
        /// <summary>
        /// The alert source's connection point container, as the service's COM object offers it.
        /// </summary>
        private class AlertSource : IConnectionPointContainer, IConnectionPoint
        {
            /// <summary>
            /// This records the interface id the provider asked for, which is compared with the
            /// GUID of _IUNSAlertEvents after raising.
            /// </summary>
            public Guid Asked;
            public readonly Dictionary<int, _IUNSAlertEvents> Sinks = new Dictionary<int, _IUNSAlertEvents>();
            private int cookie;

            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
            {
                Asked = riid;
                ppCP = this;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                // Cookies start at 1 and only grow, so each Advise gets its own key. A repeated
                // key would make Sinks.Add throw.
                pdwCookie = ++cookie;
                Sinks.Add(pdwCookie, (_IUNSAlertEvents)pUnkSink);
            }

            public void Unadvise(int dwCookie)
            {
                Sinks.Remove(dwCookie);
            }

            public void Raise(ushort category, string message)
            {
                // Raising loops over a copy of the sinks, so a sink that unadvises during an alert
                // does not change the dictionary being enumerated.
                foreach (_IUNSAlertEvents sink in Sinks.Values.ToList())
                {
                    // The fixed id and strings are the ones the first handler's expected text
                    // checks.
                    sink.Alert(category, 7, message, "arg", "MSG-1", "2026-12-14 10:00");
                }
            }

            /// <summary>
            /// These throw, so the test fails if the provider ever needs them.
            /// </summary>
            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();
            public void GetConnectionInterface(out Guid pIID) => throw new NotSupportedException();
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotSupportedException();
            public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();
        }

        [Fact]
        public void AlertsReachTheHandlersStillAdded()
        {
            AlertSource source = new AlertSource();
            List<string> received = new List<string>();
            _IUNSAlertEvents_AlertEventHandler first = (category, id, message, messageArg, messageID, dateTime) =>
                received.Add($"first {category} {id} {message} {messageArg} {messageID} {dateTime}");
            _IUNSAlertEvents_AlertEventHandler second = (category, id, message, messageArg, messageID, dateTime) =>
                received.Add($"second {message}");
            _IUNSAlertEvents_EventProvider provider = new _IUNSAlertEvents_EventProvider(source);
            _IUNSAlertEvents_Event events = provider;

            events.Alert += first;
            events.Alert += second;
            source.Raise(3, "one");
            events.Alert -= first;
            // Only the second handler is still attached, so the second alert adds one entry.
            source.Raise(4, "two");

            Assert.Equal(typeof(_IUNSAlertEvents).GUID, source.Asked);
            Assert.Equal(new[] { "first 3 7 one arg MSG-1 2026-12-14 10:00", "second one", "second two" }, received);
            provider.Dispose();
            // Dispose must unadvise every sink it advised, which leaves the source with none.
            Assert.Empty(source.Sinks);
        }
    }
}
