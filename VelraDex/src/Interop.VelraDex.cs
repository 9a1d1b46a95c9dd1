/*
 * Turns COM connection-point events from the VelraDex object into .NET events. The event provider
 * wraps the object's IConnectionPointContainer and finds the connection point for _DVelraDexEvents
 * when the first handler is added. It advises one new sink per handler and keeps each sink, with
 * its cookie, in a list. When the object fires an event, each advised sink's matching method runs,
 * and only a sink holding that kind of delegate calls it. Removing the last handler, or calling
 * Dispose, releases the connection point, so the next add starts over with Init.
 */
#pragma warning disable 1591

namespace VelraDex
{
    using System;
    using Microsoft.CSharp;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;


    /// <summary>
    ///_DVelraDexEvents_Event provider implementation.
    ///</summary>
    internal sealed class _DVelraDexEvents_EventProvider : _DVelraDexEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor. Init asks it for the connection point each time the
        /// provider starts from an empty state.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds one sink per added handler, in the order they were added. It is null until the
        /// first add, and again after the last remove or Dispose. The remove accessors search it,
        /// and Dispose walks it to unadvise every cookie.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null means no sink is advised. Add calls Init when it sees null, and remove and Dispose
        /// set it back to null after ReleaseComObject.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point by the GUID of _DVelraDexEvents, then starts an empty sink
        /// list. It runs only from an add accessor, under that accessor's lock, when
        /// m_ConnectionPoint is null. The list is created after the lookup, so if
        /// FindConnectionPoint throws, no list is made.
        /// </summary>
        private void Init()
        {
            System.Guid eventsInterfaceId = typeof(_DVelraDexEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref eventsInterfaceId, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        ///Beep delegate 
        ///</summary>
        public event _DVelraDexEvents_BeepEventHandler Beep
        {
            // Every add advises a new sink, even when the same delegate is added again. The object
            // calls each sink once per event, so a handler added twice runs twice.
            add
            {
                _DVelraDexEvents_SinkHelper pSink;
                int cookie;
                // The lock keeps Init, Advise and the list update together, so another add or
                // remove cannot see a connection point without its list.
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        // This branch runs for the first handler after construction, after the
                        // last remove, or after Dispose. Init finds the connection point and makes
                        // a new, empty list.
                        Init();
                    }
                    pSink = new _DVelraDexEvents_SinkHelper();
                    cookie = 0;
                    // Advise hands the sink to the object and returns the cookie that Unadvise
                    // will later need. The delegate is set only after this, so any call the sink
                    // receives before that assignment finds a null delegate and does nothing.
                    m_ConnectionPoint.Advise(pSink, out cookie);
                    pSink.m_dwCookie = cookie;
                    pSink.m_BeepDelegate = value;
                    // The sink is added only after Advise returns, so if Advise throws, no list
                    // entry is made. Remove and Dispose pass the cookie stored in the sink to
                    // Unadvise.
                    m_aEventSinkHelpers.Add(pSink);
                }
            }
            // Searches the list for the first sink whose Beep delegate equals value, unadvises it,
            // and stops. If value is not found, or the list is null because no handler is
            // attached, nothing changes.
            remove
            {
                lock (this)
                {
                    if ((m_aEventSinkHelpers != null))
                    {
                        int count;
                        // count is read before any removal, and is compared later to tell whether
                        // other sinks remain.
                        count = m_aEventSinkHelpers.Count;
                        for (int index = 0; (index < count); index = (index + 1))
                        {
                            _DVelraDexEvents_SinkHelper sinkHelper = ((_DVelraDexEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            // Delegate Equals compares target and method, so removing a handler
                            // that was added twice removes only one of its two sinks. Sinks made
                            // by other events' add accessors have a null Beep delegate and are
                            // skipped.
                            if (((sinkHelper.m_BeepDelegate != null) 
                                        && sinkHelper.m_BeepDelegate.Equals(value)))
                            {
                                // The entry is removed before Unadvise, and the loop always breaks
                                // right after, so the shifted indexes are never read.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // With three sinks listed, count is 3: the loop breaks here, and
                                // two sinks stay advised on the kept connection point. With one
                                // sink, count is 1, and the code falls through to the release.
                                if ((count > 1))
                                {
                                    break;
                                }
                                // The last sink is gone, so the connection point's COM reference
                                // is released and both fields are set to null. The next add of any
                                // event runs Init again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///Connected delegate 
        ///</summary>
        public event _DVelraDexEvents_ConnectedEventHandler Connected
        {
            // Same steps as the Beep add, but the delegate is stored in m_ConnectedDelegate, which
            // the sink's Connected method (DispId 1) calls.
            add
            {
                _DVelraDexEvents_SinkHelper pSink;
                int cookie;
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    pSink = new _DVelraDexEvents_SinkHelper();
                    cookie = 0;
                    m_ConnectionPoint.Advise(pSink, out cookie);
                    pSink.m_dwCookie = cookie;
                    pSink.m_ConnectedDelegate = value;
                    m_aEventSinkHelpers.Add(pSink);
                }
            }
            // Matches only sinks whose m_ConnectedDelegate equals value. A sink made by another
            // event's add accessor has a null Connected field and is skipped.
            remove
            {
                lock (this)
                {
                    if ((m_aEventSinkHelpers != null))
                    {
                        int count;
                        count = m_aEventSinkHelpers.Count;
                        for (int index = 0; (index < count); index = (index + 1))
                        {
                            _DVelraDexEvents_SinkHelper sinkHelper = ((_DVelraDexEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((sinkHelper.m_ConnectedDelegate != null) 
                                        && sinkHelper.m_ConnectedDelegate.Equals(value)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // Example: with a Connected handler and a Disconnected handler
                                // attached, count is 2. Removing the Connected one breaks here,
                                // and the Disconnected sink keeps the connection point alive.
                                if ((count > 1))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///Disconnected delegate 
        ///</summary>
        public event _DVelraDexEvents_DisconnectedEventHandler Disconnected
        {
            // If Connected handlers are already attached, this reuses the connection point found
            // earlier and only adds one more sink to the list.
            add
            {
                _DVelraDexEvents_SinkHelper pSink;
                int cookie;
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    pSink = new _DVelraDexEvents_SinkHelper();
                    cookie = 0;
                    m_ConnectionPoint.Advise(pSink, out cookie);
                    pSink.m_dwCookie = cookie;
                    pSink.m_DisconnectedDelegate = value;
                    m_aEventSinkHelpers.Add(pSink);
                }
            }
            // Each call removes only the first equal delegate, so a handler added twice needs two
            // removes before both of its sinks are unadvised.
            remove
            {
                lock (this)
                {
                    if ((m_aEventSinkHelpers != null))
                    {
                        int count;
                        count = m_aEventSinkHelpers.Count;
                        for (int index = 0; (index < count); index = (index + 1))
                        {
                            _DVelraDexEvents_SinkHelper sinkHelper = ((_DVelraDexEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((sinkHelper.m_DisconnectedDelegate != null) 
                                        && sinkHelper.m_DisconnectedDelegate.Equals(value)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///Error delegate 
        ///</summary>
        public event _DVelraDexEvents_ErrorEventHandler Error
        {
            // Same pattern as the Beep add. The handler later receives the VelraDexError code.
            add
            {
                _DVelraDexEvents_SinkHelper pSink;
                int cookie;
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    // Only m_ErrorDelegate is set on this sink. When the object fires Beep or
                    // Connected, this sink's methods find null and do nothing.
                    pSink = new _DVelraDexEvents_SinkHelper();
                    cookie = 0;
                    m_ConnectionPoint.Advise(pSink, out cookie);
                    pSink.m_dwCookie = cookie;
                    pSink.m_ErrorDelegate = value;
                    m_aEventSinkHelpers.Add(pSink);
                }
            }
            // Same search as the Beep remove, comparing m_ErrorDelegate. The error code plays no
            // part in matching.
            remove
            {
                lock (this)
                {
                    if ((m_aEventSinkHelpers != null))
                    {
                        int count;
                        count = m_aEventSinkHelpers.Count;
                        for (int index = 0; (index < count); index = (index + 1))
                        {
                            _DVelraDexEvents_SinkHelper sinkHelper = ((_DVelraDexEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((sinkHelper.m_ErrorDelegate != null) 
                                        && sinkHelper.m_ErrorDelegate.Equals(value)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                // Unadvise uses the cookie that Advise returned for this sink, so
                                // only this subscription stops. Other Error sinks keep receiving
                                // the event.
                                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///ServerMismatch delegate 
        ///</summary>
        public event _DVelraDexEvents_ServerMismatchEventHandler ServerMismatch
        {
            // Same steps as the Beep add. The handler is later called with the error code and the
            // fingerprint string from the object.
            add
            {
                _DVelraDexEvents_SinkHelper pSink;
                int cookie;
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    pSink = new _DVelraDexEvents_SinkHelper();
                    cookie = 0;
                    // Each Advise returns its own cookie. With two ServerMismatch handlers there
                    // are two sinks and two cookies, and the object calls both sinks for each
                    // event.
                    m_ConnectionPoint.Advise(pSink, out cookie);
                    pSink.m_dwCookie = cookie;
                    pSink.m_ServerMismatchDelegate = value;
                    m_aEventSinkHelpers.Add(pSink);
                }
            }
            remove
            {
                lock (this)
                {
                    if ((m_aEventSinkHelpers != null))
                    {
                        int count;
                        count = m_aEventSinkHelpers.Count;
                        for (int index = 0; (index < count); index = (index + 1))
                        {
                            _DVelraDexEvents_SinkHelper sinkHelper = ((_DVelraDexEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((sinkHelper.m_ServerMismatchDelegate != null)
                                        && sinkHelper.m_ServerMismatchDelegate.Equals(value)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///EventLogged delegate 
        ///</summary>
        public event _DVelraDexEvents_EventLoggedEventHandler EventLogged
        {
            // Same steps as the Beep add, but the delegate is stored for the sink's EventLogged
            // method (DispId 7).
            add
            {
                _DVelraDexEvents_SinkHelper pSink;
                int cookie;
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    pSink = new _DVelraDexEvents_SinkHelper();
                    cookie = 0;
                    m_ConnectionPoint.Advise(pSink, out cookie);
                    pSink.m_dwCookie = cookie;
                    pSink.m_EventLoggedDelegate = value;
                    m_aEventSinkHelpers.Add(pSink);
                }
            }
            // Same search as the Beep remove. Example: the list holds a Beep sink and an
            // EventLogged sink for h, so count is 2. Removing h finds it at index 1, removes and
            // unadvises it, and breaks, leaving the Beep sink and the connection point in place.
            remove
            {
                lock (this)
                {
                    if ((m_aEventSinkHelpers != null))
                    {
                        int count;
                        count = m_aEventSinkHelpers.Count;
                        for (int index = 0; (index < count); index = (index + 1))
                        {
                            _DVelraDexEvents_SinkHelper sinkHelper = ((_DVelraDexEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((sinkHelper.m_EventLoggedDelegate != null)
                                        && sinkHelper.m_EventLoggedDelegate.Equals(value)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///LogNeedsOverwrite delegate 
        ///</summary>
        public event _DVelraDexEvents_LogNeedsOverwriteEventHandler LogNeedsOverwrite
        {
            // Same steps as the Beep add, but the delegate is stored for the sink's
            // LogNeedsOverwrite method (DispId 9).
            add
            {
                _DVelraDexEvents_SinkHelper pSink;
                int cookie;
                lock (this)
                {
                    if ((m_ConnectionPoint == null))
                    {
                        Init();
                    }
                    pSink = new _DVelraDexEvents_SinkHelper();
                    cookie = 0;
                    m_ConnectionPoint.Advise(pSink, out cookie);
                    pSink.m_dwCookie = cookie;
                    pSink.m_LogNeedsOverwriteDelegate = value;
                    m_aEventSinkHelpers.Add(pSink);
                }
            }
            // Same search as the Beep remove. If this handler's sink is the only one listed, the
            // connection point is released, and the next add of any event runs Init.
            remove
            {
                lock (this)
                {
                    if ((m_aEventSinkHelpers != null))
                    {
                        int count;
                        count = m_aEventSinkHelpers.Count;
                        for (int index = 0; (index < count); index = (index + 1))
                        {
                            _DVelraDexEvents_SinkHelper sinkHelper = ((_DVelraDexEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((sinkHelper.m_LogNeedsOverwriteDelegate != null)
                                        && sinkHelper.m_LogNeedsOverwriteDelegate.Equals(value)))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                if ((count > 1))
                                {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        ///constructor
        ///</summary>
        public _DVelraDexEvents_EventProvider(object container)
        {
            // The cast queries the object for IConnectionPointContainer and throws
            // InvalidCastException if the object lacks it. No connection point is looked up until
            // the first handler is added.
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Unadvises every sink still attached and releases the connection point, as removing the
        /// last handler does, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            // Takes the same lock as the accessors, so no add or remove can run partway through
            // the teardown.
            lock (this)
            {
                // With no handlers attached, the connection point is already null and nothing is
                // unadvised. A second Dispose call also takes this path.
                if ((m_ConnectionPoint != null))
                {
                    foreach (_DVelraDexEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    {
                        // Each sink is unadvised by its own cookie. This happens before the
                        // release, because Unadvise is a call on m_ConnectionPoint itself.
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            System.GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// The object raises events by calling IDispatch::Invoke on each advised sink with these
    /// DispIds. Each number here must match the one the object fires, or the sink's method is not
    /// reached.
    /// </summary>
    [ComImport()]
    [Guid("AF232737-A806-4F2C-9560-1294A4312A6B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _DVelraDexEvents
    {
        
        /// <summary>
        /// Beep is DispId 13 and ServerMismatch is 12, so the numbers do not follow declaration
        /// order. This does not matter, since dispatch goes by DispId.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Beep();
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Connected();
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Disconnected();
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Error([In()][ComAliasName("VelraDex.VelraDexError")] VelraDexError errorCode);
        
        /// <summary>
        /// The error code and the BStr fingerprint arrive in this order, and the sink passes them
        /// on in the same order.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ServerMismatch(
            [In()][ComAliasName("VelraDex.VelraDexError")] VelraDexError errorCode, 
            [In()][MarshalAs(UnmanagedType.BStr)] string fingerPrint);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EventLogged([In()][MarshalAs(UnmanagedType.BStr)] string eventString);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LogNeedsOverwrite();
    }


    /// <summary>
    /// This is the sink advised on the connection point. ClassInterface None exposes only
    /// _DVelraDexEvents to the source. Each instance carries at most one non-null delegate, set by
    /// the add accessor that created it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DVelraDexEvents_SinkHelper : _DVelraDexEvents
    {
        
        /// <summary>
        /// These fields are public so the provider's accessors can set and compare them. The
        /// provider touches them under its lock, while the sink methods below read them without a
        /// lock.
        /// </summary>
        public _DVelraDexEvents_BeepEventHandler m_BeepDelegate;
        
        public _DVelraDexEvents_ConnectedEventHandler m_ConnectedDelegate;
        
        public _DVelraDexEvents_DisconnectedEventHandler m_DisconnectedDelegate;
        
        public _DVelraDexEvents_ErrorEventHandler m_ErrorDelegate;

        public _DVelraDexEvents_ServerMismatchEventHandler m_ServerMismatchDelegate;

        public _DVelraDexEvents_EventLoggedEventHandler m_EventLoggedDelegate;

        public _DVelraDexEvents_LogNeedsOverwriteEventHandler m_LogNeedsOverwriteDelegate;

        /// <summary>
        /// Holds the cookie that Advise returned for this sink, and remove and Dispose pass it to
        /// Unadvise. It is zero until the add accessor stores it.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// The object calls this on each advised sink for every Beep. The delegate is copied to a
        /// local first, so the null check and the call use the same value.
        /// </summary>
        public void Beep()
        {
            _DVelraDexEvents_BeepEventHandler handler;
            handler = m_BeepDelegate;
            if ((handler != null))
            {
                handler();
            }
        }
        
        /// <summary>
        /// On a sink made for another event, m_ConnectedDelegate is null and the call returns at
        /// once. With one Connected sink and one Error sink attached, a Connected event reaches
        /// both, and only the first calls a handler.
        /// </summary>
        public void Connected()
        {
            _DVelraDexEvents_ConnectedEventHandler handler;
            handler = m_ConnectedDelegate;
            if ((handler != null))
            {
                handler();
            }
        }
        
        public void Disconnected()
        {
            _DVelraDexEvents_DisconnectedEventHandler handler;
            handler = m_DisconnectedDelegate;
            if ((handler != null))
            {
                handler();
            }
        }
        
        /// <summary>
        /// errorCode is passed through unchanged. For example, serverUnknown arrives as 7 and
        /// reaches the handler as 7.
        /// </summary>
        public void Error(VelraDexError errorCode)
        {
            _DVelraDexEvents_ErrorEventHandler handler;
            handler = m_ErrorDelegate;
            if ((handler != null))
            {
                handler(errorCode);
            }
        }
        
        /// <summary>
        /// Forwards the error code and the fingerprint exactly as received, using the same
        /// copy-then-check steps as the other methods.
        /// </summary>
        public void ServerMismatch(VelraDexError errorCode, string fingerPrint)
        {
            _DVelraDexEvents_ServerMismatchEventHandler handler;
            handler = m_ServerMismatchDelegate;
            if ((handler != null))
            {
                handler(errorCode, fingerPrint);
            }
        }

        public void EventLogged(string eventString)
        {
            _DVelraDexEvents_EventLoggedEventHandler handler;
            handler = m_EventLoggedDelegate;
            if ((handler != null))
            {
                handler(eventString);
            }
        }

        public void LogNeedsOverwrite()
        {
            _DVelraDexEvents_LogNeedsOverwriteEventHandler handler;
            handler = m_LogNeedsOverwriteDelegate;
            if ((handler != null))
            {
                handler();
            }
        }

        /// <summary>
        /// The constructor is internal, so sinks are created only inside this assembly, as the
        /// provider's add accessors do. A new sink starts with cookie 0 and every delegate null,
        /// until the accessor fills in one of them.
        /// </summary>
        internal _DVelraDexEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_BeepDelegate = null;
            m_ConnectedDelegate = null;
            m_DisconnectedDelegate = null;
            m_ErrorDelegate = null;
            m_ServerMismatchDelegate = null;
            m_EventLoggedDelegate = null;
            m_LogNeedsOverwriteDelegate = null;
        }
    }
}

#pragma warning restore 1591
