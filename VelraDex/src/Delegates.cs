/*
 * Declares the handler signatures that .NET code attaches to the COM object's events. The event
 * provider stores one of them in each sink, and the sink calls it with the arguments the object
 * sent.
 */
namespace VelraDex
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// These delegates are kept out of COM type info. Their parameter attributes mirror
    /// _DVelraDexEvents, so the sink passes arguments straight through.
    /// </summary>
    [
    ComVisible(false)
    ]
    public delegate void _DVelraDexEvents_BeepEventHandler();

    [
    ComVisible(false)
    ]
    public delegate void _DVelraDexEvents_ConnectedEventHandler();

    [
    ComVisible(false)
    ]
    public delegate void _DVelraDexEvents_DisconnectedEventHandler();

    [
    ComVisible(false)
    ]
    public delegate void _DVelraDexEvents_ErrorEventHandler(
        [In()][ComAliasName("VelraDex.VelraDexError")] VelraDexError errorCode);

    /// <summary>
    /// The handler receives the error code and the BStr fingerprint, in this order, and the sink
    /// forwards the pair unchanged.
    /// </summary>
    [
    ComVisible(false)
    ]
    public delegate void _DVelraDexEvents_ServerMismatchEventHandler(
            [In()][ComAliasName("VelraDex.VelraDexError")] VelraDexError errorCode,
            [In()][MarshalAs(UnmanagedType.BStr)] string fingerPrint);

    /// <summary>
    /// Called once for each logged event, with the logged text as one BStr string.
    /// </summary>
    [
    ComVisible(false)
    ]
    public delegate void _DVelraDexEvents_EventLoggedEventHandler(
            [In()][MarshalAs(UnmanagedType.BStr)] string eventString);

    [
    ComVisible(false)
    ]
    public delegate void _DVelraDexEvents_LogNeedsOverwriteEventHandler();
}
