/*
 * Declares the dispatch interface through which .NET calls the COM object, and the event interface
 * through which .NET code subscribes to its events. Calls on _DVelraDex reach the object by DispId
 * through IDispatch, so the DispId numbers must match the object, not the method names. The
 * VelraDex interface joins both halves, and CoClass lets new VelraDex() create the creatable
 * class. ComEventInterface sends every add or remove on the events to the provider, which advises
 * one sink per handler on the connection point.
 */
#pragma warning disable 1591

namespace VelraDex
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;


    [ComImport()]
    [Guid("19105525-15CD-4E91-8C6F-823D30CB8D0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _DVelraDex
    {

        /// <summary>
        /// VelraDexClass declares the same DispIds for its extern members, so a call through either
        /// type reaches the same dispatch member.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Connect();

        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Disconnect();

        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Send([In()][MarshalAs(UnmanagedType.BStr)] string commandString);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OverwriteLog([In()] bool overwrite);

        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Resume([In()] bool remember);

        /// <summary>
        /// The argument line is a BSTR property.
        /// </summary>
        [DispId(6)]
        string ArgumentLine
        {
            // The getter's BSTR comes back as a .NET string, and the setter passes its string in
            // as a BSTR. Both go to the object as DispId 6.
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
            [param: In()][param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            set;
        }
    }

    /// <summary>
    /// This is the coclass interface: new VelraDex() creates a VelraDexClass, and its .NET events
    /// come through _DVelraDexEvents_Event.
    /// </summary>
    [ComImport()]
    [Guid("19105525-15CD-4E91-8C6F-823D30CB8D0B")]
    [CoClass(typeof(VelraDexClass))]
    public interface VelraDex : _DVelraDex, _DVelraDexEvents_Event
    {
    }

    /// <summary>
    /// The .NET events of the COM object. The runtime creates _DVelraDexEvents_EventProvider for
    /// them, which advises the source interface _DVelraDexEvents.
    /// </summary>
    [ComEventInterface(typeof(_DVelraDexEvents), typeof(_DVelraDexEvents_EventProvider))]
    [ComVisible(false)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _DVelraDexEvents_Event
    {
        /// <summary>
        /// Each add or remove on these events runs in _DVelraDexEvents_EventProvider, which creates
        /// or drops one sink per handler.
        /// </summary>
        event _DVelraDexEvents_BeepEventHandler Beep;

        event _DVelraDexEvents_ConnectedEventHandler Connected;

        event _DVelraDexEvents_DisconnectedEventHandler Disconnected;

        event _DVelraDexEvents_ErrorEventHandler Error;

        event _DVelraDexEvents_ServerMismatchEventHandler ServerMismatch;

        event _DVelraDexEvents_EventLoggedEventHandler EventLogged;

        event _DVelraDexEvents_LogNeedsOverwriteEventHandler LogNeedsOverwrite;
    }
}

#pragma warning restore 1591
