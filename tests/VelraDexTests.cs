/*
 * Checks the Windows Forms wrapper of the VelraDex ActiveX control and the COM event plumbing
 * behind it. Without a created control, wrapper members throw. The event multicaster turns each
 * control callback into the matching .NET event, raised with the wrapper as sender. The event
 * provider named by the interop attribute advises one sink on a connection point for each handler
 * added, and unadvises that sink when the handler is removed or the provider is disposed. A local
 * connection point keeps the sinks by cookie, so the tests can call their callbacks directly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using AxVelraDex;
using VelraDex;
using Xunit;

namespace Tests
{
    public class VelraDexTests
    {
        [Fact]
        public void MembersWithoutAControlThrowInvalidActiveXState()
        {
            // Never sited on a form or created, so no underlying ActiveX instance exists behind
            // the wrapper.
            var control = new AxVelraDex.AxVelraDex();
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.ArgumentLine = "-ssh host");
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.Connect());
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => control.Send("ls"));
        }

        [Fact]
        public void ControlEventsReachSubscribersWithTheControlAsSender()
        {
            var control = new AxVelraDex.AxVelraDex();
            // Calling the multicaster's methods directly fires the same callbacks the native
            // control would send.
            var multicaster = new AxVelraDexEventMulticaster(control);
            var seen = new List<string>();
            // Each handler records the event name, whether the sender is the wrapper itself, and
            // any event data, so one list shows order, sender and arguments together.
            control.Beep += (s, e) => seen.Add("Beep " + (s == control));
            control.Connected += (s, e) => seen.Add("Connected " + (s == control));
            control.Disconnected += (s, e) => seen.Add("Disconnected " + (s == control));
            control.Error += (s, e) => seen.Add("Error " + (s == control) + " " + e.errorCode);
            control.ServerMismatch += (s, e) => seen.Add("ServerMismatch " + (s == control) + " " + e.errorCode + " " + e.fingerPrint);
            control.EventLogged += (s, e) => seen.Add("EventLogged " + (s == control) + " " + e.eventString);
            control.LogNeedsOverwrite += (s, e) => seen.Add("LogNeedsOverwrite " + (s == control));

            multicaster.Beep();
            multicaster.Connected();
            multicaster.Disconnected();
            multicaster.Error(VelraDexError.connectionOpenError);
            multicaster.ServerMismatch(VelraDexError.serverKeyChanged, "ab:cd");
            multicaster.EventLogged("logged in");
            multicaster.LogNeedsOverwrite();

            // One entry per callback in call order; enum arguments print by name, for example
            // connectionOpenError.
            Assert.Equal(new[] { "Beep True", "Connected True", "Disconnected True", "Error True connectionOpenError",
                "ServerMismatch True serverKeyChanged ab:cd", "EventLogged True logged in", "LogNeedsOverwrite True" }, seen);
        }

        [Fact]
        public void EventProviderAdvisesOneSinkPerHandlerAndUnadvisesOnRemoveAndDispose()
        {
            // The attribute ties the .NET event interface to its COM source interface and names
            // the provider type that implements adding and removing handlers.
            var attribute = typeof(_DVelraDexEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>();
            Assert.Equal(typeof(_DVelraDexEvents), attribute.SourceInterface);
            var source = new ConnectionPoint();
            // The provider is built by reflection, with the connection point container as its
            // constructor argument.
            var events = (_DVelraDexEvents_Event)Activator.CreateInstance(attribute.EventProvider, source);
            var errors = new List<VelraDexError>();
            var logged = new List<string>();
            VelraDex._DVelraDexEvents_ErrorEventHandler onError = code => errors.Add(code);
            events.Error += onError;
            events.EventLogged += text => logged.Add(text);
            // Two handlers for different events give two sinks, so each += advises a sink of its
            // own.
            Assert.Equal(2, source.Sinks.Count);

            // Every sink gets both callbacks, yet each list gains one entry, so a sink forwards
            // only the event its handler was added for.
            foreach (var sink in source.Sinks.Values) { sink.Error(VelraDexError.initError); sink.EventLogged("one"); }
            Assert.Equal(VelraDexError.initError, Assert.Single(errors));
            Assert.Equal(new[] { "one" }, logged);

            // Removing the handler unadvises its sink by cookie; the remaining sink still delivers
            // EventLogged, while the fatalError call reaches no handler.
            events.Error -= onError;
            Assert.Single(source.Sinks);
            foreach (var sink in source.Sinks.Values) { sink.Error(VelraDexError.fatalError); sink.EventLogged("two"); }
            Assert.Single(errors);
            Assert.Equal(new[] { "one", "two" }, logged);

            // Dispose unadvises the sink still attached; releasing the test double, which is no
            // COM object, then fails.
            Assert.Throws<ArgumentException>(() => ((IDisposable)events).Dispose());
            Assert.Empty(source.Sinks);
        }

        // A test double of the native control's connection point for _DVelraDexEvents.
        class ConnectionPoint : IConnectionPointContainer, IConnectionPoint
        {
            /// <summary>
            /// Advised sinks keyed by cookie; the tests read them back to invoke sink methods
            /// directly.
            /// </summary>
            public readonly Dictionary<int, _DVelraDexEvents> Sinks = new Dictionary<int, _DVelraDexEvents>();
            /// <summary>
            /// Cookies start at 1 and only increase, so no two sinks of one instance share a key.
            /// </summary>
            int next = 1;

            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
            {
                // Only the _DVelraDexEvents interface id gets a connection point; any other id
                // gets null.
                ppCP = riid == typeof(_DVelraDexEvents).GUID ? this : null;
            }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                pdwCookie = next++;
                // The cast throws InvalidCastException for a sink not implementing
                // _DVelraDexEvents.
                Sinks.Add(pdwCookie, (_DVelraDexEvents)pUnkSink);
            }

            /// <summary>
            /// An unknown cookie is ignored, because Dictionary.Remove just returns false.
            /// </summary>
            public void Unadvise(int dwCookie) { Sinks.Remove(dwCookie); }
            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotImplementedException(); }
            public void GetConnectionInterface(out Guid pIID) { throw new NotImplementedException(); }
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotImplementedException(); }
            public void EnumConnections(out IEnumConnections ppEnum) { throw new NotImplementedException(); }
        }
    }
}
