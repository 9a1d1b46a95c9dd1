namespace VelraDex
{
    /// <summary>
    /// It has the same names and values as VelraDexError, member for member.
    /// </summary>
    public enum __MIDL___MIDL_itf_VelraDex_0001_0000_0001
    {
        fatalError = 0,
        protocolUnsupported = 1,
        connectionOpenError = 2,
        initError = 3,
        commandLineError = 4,
        connectionClosedRemotely = 5,
        nonFatalError = 6,
        serverUnknown = 7,
        serverKeyChanged = 8,
    }
}
