namespace AxVelraDex {
    using System;
    using System.Windows.Forms;
    
    
    /// <summary>
    ///Event arguments for the _DVelraDexEvents_ErrorEvent event.
    ///</summary>
    public class _DVelraDexEvents_ErrorEvent {
        
        /// <summary>
        /// Public field, not a property, so handlers read and overwrite it directly; the value is
        /// stored as passed with no range check.
        /// </summary>
        public VelraDex.VelraDexError errorCode;
        
        public _DVelraDexEvents_ErrorEvent(VelraDex.VelraDexError errorCode) {
            this.errorCode = errorCode;
        }
    }
    
    /// <summary>
    ///Event arguments for the _DVelraDexEvents_ServerMismatchEvent event.
    ///</summary>
    public class _DVelraDexEvents_ServerMismatchEvent {
        
        public VelraDex.VelraDexError errorCode;
        
        public string fingerPrint;
        
        /// <summary>
        /// Both values are stored exactly as given, so fingerPrint may be null or empty if the
        /// caller passes that.
        /// </summary>
        public _DVelraDexEvents_ServerMismatchEvent(VelraDex.VelraDexError errorCode, string fingerPrint) {
            this.errorCode = errorCode;
            this.fingerPrint = fingerPrint;
        }
    }
    
    /// <summary>
    ///Event arguments for the _DVelraDexEvents_EventLoggedEvent event.
    ///</summary>
    public class _DVelraDexEvents_EventLoggedEvent {
        
        public string eventString;
        
        public _DVelraDexEvents_EventLoggedEvent(string eventString) {
            // The logged text is kept as passed; handlers should allow for a null or empty string.
            this.eventString = eventString;
        }
    }
    
    /// <summary>
    /// Handlers receive the sender plus the error arguments; these arguments do not derive from
    /// EventArgs.
    /// </summary>
    public delegate void _DVelraDexEvents_ErrorEventHandler(object sender, _DVelraDexEvents_ErrorEvent e);
    
    /// <summary>
    ///Delegate for the _DVelraDexEvents_EventLoggedEventHandler event.
    ///</summary>
    public delegate void _DVelraDexEvents_EventLoggedEventHandler(object sender, _DVelraDexEvents_EventLoggedEvent e);
    
    /// <summary>
    ///Delegate for the _DVelraDexEvents_ServerMismatchEventHandler event.
    ///</summary>
    public delegate void _DVelraDexEvents_ServerMismatchEventHandler(object sender, _DVelraDexEvents_ServerMismatchEvent e);
}
