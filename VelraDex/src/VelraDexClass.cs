namespace VelraDex
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// This is the creatable coclass: new VelraDexClass() asks COM to create the native object by
    /// this CLSID. The source-interface string is a null-separated list ending in a double null.
    /// </summary>
    [ComImport()]
    [Guid("F37B799E-A86D-4EB5-A5A0-28CE2AE6EFDD")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("VelraDex._DVelraDexEvents\0\0")]
    public class VelraDexClass : _DVelraDex, VelraDex, _DVelraDexEvents_Event
    {
        /// <summary>
        /// These extern members have runtime-supplied bodies, and each call is forwarded to the COM
        /// object by the DispId shown, matching _DVelraDex.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Connect();

        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Disconnect();

        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Send([In()] [MarshalAs(UnmanagedType.BStr)] string commandString);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void OverwriteLog([In()] bool overwrite);

        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Resume([In()] bool remember);

        [DispId(6)]
        public virtual extern string ArgumentLine
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
            [param: In()][param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            set;
        }

        public virtual extern event _DVelraDexEvents_BeepEventHandler Beep;

        public virtual extern event _DVelraDexEvents_ConnectedEventHandler Connected;

        public virtual extern event _DVelraDexEvents_DisconnectedEventHandler Disconnected;

        public virtual extern event _DVelraDexEvents_ErrorEventHandler Error;

        public virtual extern event _DVelraDexEvents_ServerMismatchEventHandler ServerMismatch;

        public virtual extern event _DVelraDexEvents_EventLoggedEventHandler EventLogged;

        public virtual extern event _DVelraDexEvents_LogNeedsOverwriteEventHandler LogNeedsOverwrite;
    }
}
