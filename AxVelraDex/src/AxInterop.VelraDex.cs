/*
 * Wraps a terminal ActiveX control for Windows Forms. AxVelraDex forwards one property and five
 * methods to the COM interface held in ocx, which AttachInterfaces sets; each forwarder throws
 * InvalidActiveXStateException while ocx is null. Events travel the other way. CreateSink
 * registers an AxVelraDexEventMulticaster with the control's connection point, the control calls
 * the multicaster's methods, and these wrap the arguments and call the matching internal Raise
 * method on the parent. That method then invokes the delegates stored by the event accessors.
 * DetachSink ends the registration through the cookie that CreateSink saved.
 */
namespace AxVelraDex
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// Hosts the terminal ActiveX control.
    /// </summary>
    [DefaultEvent("Connected")]
    [AxHost.ClsidAttribute("{f37b799e-a86d-4eb5-a5a0-28ce2ae6efdd}")]
    [DesignTimeVisible(true)]
    public class AxVelraDex : AxHost
    {
        /// <summary>
        /// Typed COM interface of the hosted control. It is null until AttachInterfaces succeeds,
        /// and the null check at the top of each forwarder below depends on that.
        /// </summary>
        private VelraDex._DVelraDex ocx;
        
        /// <summary>
        /// Sink object handed to the control's connection point. It keeps a reference back to this
        /// host so that incoming COM events can reach the Raise methods.
        /// </summary>
        private AxVelraDexEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Registration returned by the connection point in CreateSink, kept so that DetachSink can
        /// disconnect the same sink later. It stays null if CreateSink has not run or its
        /// construction threw.
        /// </summary>
        private ConnectionPointCookie cookie;
        
        /// <summary>
        /// Combined invocation list for Beep, as with each on...Event field below. Null means no
        /// subscribers, and the accessors replace the list atomically rather than changing it in
        /// place.
        /// </summary>
        private System.EventHandler onBeepEvent;
        
        private System.EventHandler onConnectedEvent;
        
        private System.EventHandler onDisconnectedEvent;
        
        private _DVelraDexEvents_ErrorEventHandler onErrorEvent;
        
        private _DVelraDexEvents_ServerMismatchEventHandler onServerMismatchEvent;
        
        private _DVelraDexEvents_EventLoggedEventHandler onEventLoggedEvent;
        
        private System.EventHandler onLogNeedsOverwriteEvent;
        
        /// <summary>
        /// Initializes a new instance of the <see href="T:AxVelraDex.AxVelraDex" /> class.
        /// </summary>
        public AxVelraDex() : 
                base("f37b799e-a86d-4eb5-a5a0-28ce2ae6efdd")
        {
        }
        
        /// <summary>
        /// Gets or sets the argument line passed to the terminal control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(6)]
        public virtual string ArgumentLine
        {
            get
            {
                // Each read goes to the control; nothing is cached here, so the value always comes
                // from the control at the moment of the call.
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ArgumentLine", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ArgumentLine;
            }
            set
            {
                // The setter uses PropertySet rather than PropertyGet as the invoke kind, so the
                // exception shows which direction of access failed.
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ArgumentLine", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // The value is passed to the control unchanged; this wrapper does no checking of
                // its own.
                this.ocx.ArgumentLine = value;
            }
        }
        
        /// <summary>
        /// Occurs when the remote server sends a beep.
        /// </summary>
        public event System.EventHandler Beep {
            // Lock-free add: read the current list, build a new one with Delegate.Combine, and
            // publish it with CompareExchange only if the field still holds what was read.
            // Example: thread A reads list L while thread B stores L+h2. A's CompareExchange finds
            // L+h2, leaves the field alone and returns it; because that differs from L, A loops,
            // combines onto L+h2, and neither handler is lost. Combining onto null yields just
            // value.
            add {
                System.EventHandler handler;
                System.EventHandler _BeepHandler = this.onBeepEvent;
                do {
                    handler = _BeepHandler;
                    System.EventHandler newHandler = ((System.EventHandler)(System.Delegate.Combine(handler, value)));
                    _BeepHandler = System.Threading.Interlocked.CompareExchange(ref this.onBeepEvent, newHandler, handler);
                }
                while ((_BeepHandler != handler));
            }
            // Remove uses the same retry loop. Delegate.Remove takes off the last occurrence of
            // value and returns the list unchanged if value was never added. It yields null when
            // the final handler goes, which makes the Raise method skip the event.
            remove {
                System.EventHandler handler;
                System.EventHandler _BeepHandler = this.onBeepEvent;
                do {
                    handler = _BeepHandler;
                    System.EventHandler newHandler = ((System.EventHandler)(System.Delegate.Remove(handler, value)));
                    _BeepHandler = System.Threading.Interlocked.CompareExchange(ref this.onBeepEvent, newHandler, handler);
                }
                while ((_BeepHandler != handler));
            }
        }
        
        /// <summary>
        /// Occurs after the object has successfully connected to the server.
        /// </summary>
        public event System.EventHandler Connected {
            // Same compare-and-swap loop as Beep, on onConnectedEvent. A handler added twice runs
            // twice per event and needs two removals before it stops.
            add {
                System.EventHandler handler;
                System.EventHandler _ConnectedHandler = this.onConnectedEvent;
                do {
                    handler = _ConnectedHandler;
                    System.EventHandler newHandler = ((System.EventHandler)(System.Delegate.Combine(handler, value)));
                    _ConnectedHandler = System.Threading.Interlocked.CompareExchange(ref this.onConnectedEvent, newHandler, handler);
                }
                while ((_ConnectedHandler != handler));
            }
            remove {
                System.EventHandler handler;
                System.EventHandler _ConnectedHandler = this.onConnectedEvent;
                do {
                    handler = _ConnectedHandler;
                    System.EventHandler newHandler = ((System.EventHandler)(System.Delegate.Remove(handler, value)));
                    _ConnectedHandler = System.Threading.Interlocked.CompareExchange(ref this.onConnectedEvent, newHandler, handler);
                }
                while ((_ConnectedHandler != handler));
            }
        }
        
        /// <summary>
        /// Occurs after the object has been disconnected from the server.
        /// </summary>
        public event System.EventHandler Disconnected {
            // Same retry loop on onDisconnectedEvent. Handlers run on whatever thread calls the
            // multicaster's Disconnected callback, because the Raise method invokes them directly.
            add {
                System.EventHandler handler;
                System.EventHandler _DisconnectedHandler = this.onDisconnectedEvent;
                do {
                    handler = _DisconnectedHandler;
                    System.EventHandler newHandler = ((System.EventHandler)(System.Delegate.Combine(handler, value)));
                    _DisconnectedHandler = System.Threading.Interlocked.CompareExchange(ref this.onDisconnectedEvent, newHandler, handler);
                }
                while ((_DisconnectedHandler != handler));
            }
            remove {
                System.EventHandler handler;
                System.EventHandler _DisconnectedHandler = this.onDisconnectedEvent;
                do {
                    handler = _DisconnectedHandler;
                    System.EventHandler newHandler = ((System.EventHandler)(System.Delegate.Remove(handler, value)));
                    _DisconnectedHandler = System.Threading.Interlocked.CompareExchange(ref this.onDisconnectedEvent, newHandler, handler);
                }
                while ((_DisconnectedHandler != handler));
            }
        }
        
        /// <summary>
        /// Occurs when the terminal control reports an error.
        /// </summary>
        public event _DVelraDexEvents_ErrorEventHandler Error {
            // Typed delegate field, but the loop is unchanged. The cast back from Delegate.Combine
            // holds because both operands are of this delegate type or null.
            add {
                _DVelraDexEvents_ErrorEventHandler handler;
                _DVelraDexEvents_ErrorEventHandler _ErrorHandler = this.onErrorEvent;
                do {
                    handler = _ErrorHandler;
                    _DVelraDexEvents_ErrorEventHandler newHandler = ((_DVelraDexEvents_ErrorEventHandler)(System.Delegate.Combine(handler, value)));
                    _ErrorHandler = System.Threading.Interlocked.CompareExchange(ref this.onErrorEvent, newHandler, handler);
                }
                while ((_ErrorHandler != handler));
            }
            remove {
                _DVelraDexEvents_ErrorEventHandler handler;
                _DVelraDexEvents_ErrorEventHandler _ErrorHandler = this.onErrorEvent;
                do {
                    handler = _ErrorHandler;
                    _DVelraDexEvents_ErrorEventHandler newHandler = ((_DVelraDexEvents_ErrorEventHandler)(System.Delegate.Remove(handler, value)));
                    _ErrorHandler = System.Threading.Interlocked.CompareExchange(ref this.onErrorEvent, newHandler, handler);
                }
                while ((_ErrorHandler != handler));
            }
        }
        
        /// <summary>
        /// Occurs when the server's fingerprint does not match.
        /// </summary>
        public event _DVelraDexEvents_ServerMismatchEventHandler ServerMismatch {
            // Same pattern. Subscribers receive the _DVelraDexEvents_ServerMismatchEvent that the
            // multicaster builds from the error code and fingerprint.
            add {
                _DVelraDexEvents_ServerMismatchEventHandler handler;
                _DVelraDexEvents_ServerMismatchEventHandler _ServerMismatchHandler = this.onServerMismatchEvent;
                do {
                    handler = _ServerMismatchHandler;
                    _DVelraDexEvents_ServerMismatchEventHandler newHandler = ((_DVelraDexEvents_ServerMismatchEventHandler)(System.Delegate.Combine(handler, value)));
                    _ServerMismatchHandler = System.Threading.Interlocked.CompareExchange(ref this.onServerMismatchEvent, newHandler, handler);
                }
                while ((_ServerMismatchHandler != handler));
            }
            remove {
                _DVelraDexEvents_ServerMismatchEventHandler handler;
                _DVelraDexEvents_ServerMismatchEventHandler _ServerMismatchHandler = this.onServerMismatchEvent;
                do {
                    handler = _ServerMismatchHandler;
                    _DVelraDexEvents_ServerMismatchEventHandler newHandler = ((_DVelraDexEvents_ServerMismatchEventHandler)(System.Delegate.Remove(handler, value)));
                    _ServerMismatchHandler = System.Threading.Interlocked.CompareExchange(ref this.onServerMismatchEvent, newHandler, handler);
                }
                while ((_ServerMismatchHandler != handler));
            }
        }
        
        /// <summary>
        /// Event to signal when a log event has been recorded
        /// </summary>
        public event _DVelraDexEvents_EventLoggedEventHandler EventLogged {
            // Same add loop on onEventLoggedEvent; the argument object handlers receive carries
            // the string the control supplied.
            add {
                _DVelraDexEvents_EventLoggedEventHandler handler;
                _DVelraDexEvents_EventLoggedEventHandler _EventLoggedHandler = this.onEventLoggedEvent;
                do {
                    handler = _EventLoggedHandler;
                    _DVelraDexEvents_EventLoggedEventHandler newHandler = ((_DVelraDexEvents_EventLoggedEventHandler)(System.Delegate.Combine(handler, value)));
                    _EventLoggedHandler = System.Threading.Interlocked.CompareExchange(ref this.onEventLoggedEvent, newHandler, handler);
                }
                while ((_EventLoggedHandler != handler));
            }
            remove {
                _DVelraDexEvents_EventLoggedEventHandler handler;
                _DVelraDexEvents_EventLoggedEventHandler _EventLoggedHandler = this.onEventLoggedEvent;
                do {
                    handler = _EventLoggedHandler;
                    _DVelraDexEvents_EventLoggedEventHandler newHandler = ((_DVelraDexEvents_EventLoggedEventHandler)(System.Delegate.Remove(handler, value)));
                    _EventLoggedHandler = System.Threading.Interlocked.CompareExchange(ref this.onEventLoggedEvent, newHandler, handler);
                }
                while ((_EventLoggedHandler != handler));
            }
        }
        
        /// <summary>
        /// Event to signal that the log needs to be overwritten
        /// </summary>
        public event System.EventHandler LogNeedsOverwrite {
            // Same add loop as the other events, here on onLogNeedsOverwriteEvent, whose handlers
            // get an empty EventArgs.
            add {
                System.EventHandler handler;
                System.EventHandler _LogNeedsOverwriteHandler = this.onLogNeedsOverwriteEvent;
                do {
                    handler = _LogNeedsOverwriteHandler;
                    System.EventHandler newHandler = ((System.EventHandler)(System.Delegate.Combine(handler, value)));
                    _LogNeedsOverwriteHandler = System.Threading.Interlocked.CompareExchange(ref this.onLogNeedsOverwriteEvent, newHandler, handler);
                }
                while ((_LogNeedsOverwriteHandler != handler));
            }
            remove {
                System.EventHandler handler;
                System.EventHandler _LogNeedsOverwriteHandler = this.onLogNeedsOverwriteEvent;
                do {
                    handler = _LogNeedsOverwriteHandler;
                    System.EventHandler newHandler = ((System.EventHandler)(System.Delegate.Remove(handler, value)));
                    _LogNeedsOverwriteHandler = System.Threading.Interlocked.CompareExchange(ref this.onLogNeedsOverwriteEvent, newHandler, handler);
                }
                while ((_LogNeedsOverwriteHandler != handler));
            }
        }
        
        /// <summary>
        /// Connects the terminal control to the server.
        /// </summary>
        public virtual void Connect()
        {
            // Like each forwarder, this fails fast with InvalidActiveXStateException naming the
            // member and the invoke kind, instead of letting a NullReferenceException surface from
            // ocx.
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Connect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Nothing here catches what the COM call throws, so such exceptions reach the caller.
            this.ocx.Connect();
        }
        
        /// <summary>
        /// Ends the connection through the control, with the same null guard and MethodInvoke kind
        /// as Connect.
        /// </summary>
        public virtual void Disconnect()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Disconnect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Disconnect();
        }
        
        /// <summary>
        /// Sends a string to the remote terminal
        /// </summary>
        /// <param name="commandString">String to be sent</param>
        public virtual void Send(string commandString)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Send", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // commandString goes to the control as given; no null check, encoding or line ending
            // is added here.
            this.ocx.Send(commandString);
        }
        
        /// <summary>
        /// Confirmation that the log is to be overwritten
        /// </summary>
        /// <param name="overwrite">true to overwrite the log</param>
        public virtual void OverwriteLog(bool overwrite)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("OverwriteLog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Passes the caller's choice to the control unchanged; this host keeps no record of
            // it.
            this.ocx.OverwriteLog(overwrite);
        }
        
        /// <summary>
        /// Resumes connecting the terminal.
        /// </summary>
        /// <param name="remember">Passed on to the terminal control</param>
        public virtual void Resume(bool remember)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Resume", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // remember is forwarded without interpretation; its meaning rests with the control.
            this.ocx.Resume(remember);
        }
        
        /// <summary>
        /// Creates the sink interface for Connection points.
        /// </summary>
        protected override void CreateSink()
        {
            // Builds the sink first because the cookie constructor needs it. Any exception from
            // either step is caught and discarded, which leaves cookie null and no events raised
            // while the host itself keeps running.
            try {
                this.eventMulticaster = new AxVelraDexEventMulticaster(this);
                // ConnectionPointCookie looks up the control's connection point for the
                // _DVelraDexEvents interface and attaches the multicaster to it. Because it uses
                // ocx, it relies on AttachInterfaces having already set that field.
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(VelraDex._DVelraDexEvents));
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// Detach from the connection point.
        /// </summary>
        protected override void DetachSink()
        {
            // Undoes the registration made in CreateSink. If no cookie was produced, this call
            // throws NullReferenceException, and the catch below discards it like any other
            // failure.
            try {
                this.cookie.Disconnect();
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// Attach interfaces for the object.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try {
                // If the control cannot be cast to _DVelraDex, ocx stays null. After that, every
                // property and method of this class throws InvalidActiveXStateException rather
                // than reaching the control.
                this.ocx = ((VelraDex._DVelraDex)(this.GetOcx()));
            }
            catch (System.Exception ) {
            }
        }
        
        /// <summary>
        /// Called by the multicaster's Beep. It runs each subscribed handler in subscription order
        /// on the calling thread and does nothing when there are none.
        /// </summary>
        internal void RaiseOnBeep(object sender, System.EventArgs e)
        {
            if ((this.onBeepEvent != null)) {
                this.onBeepEvent(sender, e);
            }
        }
        
        /// <summary>
        /// Called from the multicaster's Connected callback; the sender it receives is this host.
        /// </summary>
        internal void RaiseOnConnected(object sender, System.EventArgs e)
        {
            if ((this.onConnectedEvent != null)) {
                this.onConnectedEvent(sender, e);
            }
        }
        
        /// <summary>
        /// Called from the multicaster's Disconnected callback, with the same null check and direct
        /// invocation as the others.
        /// </summary>
        internal void RaiseOnDisconnected(object sender, System.EventArgs e)
        {
            if ((this.onDisconnectedEvent != null)) {
                this.onDisconnectedEvent(sender, e);
            }
        }
        
        /// <summary>
        /// Passes through unchanged the event object the multicaster created, so handlers read the
        /// control's error code from it.
        /// </summary>
        internal void RaiseOnError(object sender, _DVelraDexEvents_ErrorEvent e)
        {
            if ((this.onErrorEvent != null)) {
                this.onErrorEvent(sender, e);
            }
        }
        
        /// <summary>
        /// Receives the argument object holding both the error code and the fingerprint, and hands
        /// it to the handlers as is.
        /// </summary>
        internal void RaiseOnServerMismatch(object sender, _DVelraDexEvents_ServerMismatchEvent e)
        {
            if ((this.onServerMismatchEvent != null)) {
                this.onServerMismatchEvent(sender, e);
            }
        }
        
        /// <summary>
        /// Each call invokes the whole invocation list once, carrying the logged string from the
        /// control.
        /// </summary>
        internal void RaiseOnEventLogged(object sender, _DVelraDexEvents_EventLoggedEvent e)
        {
            if ((this.onEventLoggedEvent != null)) {
                this.onEventLoggedEvent(sender, e);
            }
        }
        
        /// <summary>
        /// Raised with an empty EventArgs, since the control sends no data with this event.
        /// </summary>
        internal void RaiseOnLogNeedsOverwrite(object sender, System.EventArgs e)
        {
            if ((this.onLogNeedsOverwriteEvent != null)) {
                this.onLogNeedsOverwriteEvent(sender, e);
            }
        }
    }
    
    /// <summary>
    /// Handles events from the terminal ActiveX control
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class AxVelraDexEventMulticaster : VelraDex._DVelraDexEvents
    {
        /// <summary>
        /// Host whose Raise methods receive the forwarded events; set once in the constructor.
        /// </summary>
        private AxVelraDex parent;
        
        /// <summary>
        /// Construct a new AxVelraDexEventMulticaster
        /// </summary>
        /// <param name="parent">parent AxVelraDex</param>
        public AxVelraDexEventMulticaster(AxVelraDex parent)
        {
            // Stored without checks; each callback below dereferences it when the control fires an
            // event.
            this.parent = parent;
        }
        
        /// <summary>
        /// Event Handler for Beep
        /// </summary>
        public virtual void Beep()
        {
            // The control sends no data for Beep, so a fresh empty EventArgs is made on each call.
            System.EventArgs e = new System.EventArgs();
            // The hosting control, not the multicaster, is passed as sender, so subscribers see
            // the AxVelraDex they attached to.
            this.parent.RaiseOnBeep(this.parent, e);
        }
        
        /// <summary>
        /// Event Handler for Connected
        /// </summary>
        public virtual void Connected()
        {
            // Same shape as Beep: an empty argument object and the parent as sender.
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnConnected(this.parent, e);
        }
        
        /// <summary>
        /// Event Handler for Disconnected
        /// </summary>
        public virtual void Disconnected()
        {
            // The parent is passed as sender, just as for Connected.
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnDisconnected(this.parent, e);
        }
        
        /// <summary>
        /// Event Handler for Error
        /// </summary>
        public virtual void Error(VelraDex.VelraDexError errorCode)
        {
            // Wraps the COM error code in the argument object that the Error delegate type
            // expects, then raises it on the parent.
            _DVelraDexEvents_ErrorEvent e = new _DVelraDexEvents_ErrorEvent(errorCode);
            this.parent.RaiseOnError(this.parent, e);
        }
        
        /// <summary>
        /// Event Handler for ServerMismatch
        /// </summary>
        public virtual void ServerMismatch(VelraDex.VelraDexError errorCode, string fingerPrint)
        {
            // The error code and fingerprint string go into one argument object, in the order the
            // control supplied them.
            _DVelraDexEvents_ServerMismatchEvent e = new _DVelraDexEvents_ServerMismatchEvent(errorCode, fingerPrint);
            this.parent.RaiseOnServerMismatch(this.parent, e);
        }
        
        /// <summary>
        /// Event Handler for EventLogged
        /// </summary>
        public virtual void EventLogged(string eventString)
        {
            // Each call from the control raises one EventLogged event carrying eventString as
            // received.
            _DVelraDexEvents_EventLoggedEvent e = new _DVelraDexEvents_EventLoggedEvent(eventString);
            this.parent.RaiseOnEventLogged(this.parent, e);
        }
        
        /// <summary>
        /// Event Handler for LogNeedsOverwrite
        /// </summary>
        public virtual void LogNeedsOverwrite()
        {
            // The control sends no data with this event, so an empty EventArgs goes to the
            // parent's Raise method.
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnLogNeedsOverwrite(this.parent, e);
        }
    }
}
