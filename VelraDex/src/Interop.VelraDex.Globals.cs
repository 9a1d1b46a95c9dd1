/*
 * Defines the error codes 0 through 8. The Error event passes one as its only argument, and
 * ServerMismatch passes one as its first argument.
 */
#pragma warning disable 1591

namespace VelraDex
{
    using Microsoft.CSharp;
    using System.Runtime.CompilerServices;


    public enum VelraDexError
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

#pragma warning restore 1591
