/*
 * Forms the network exception hierarchy under SdcException. NetworkEx is the common base, so
 * catching it also covers the timeout, zero-bytes and cancelled cases. None of these types derives
 * from OperationCanceledException, so handlers for that type do not catch
 * NetworkOperationCancelledEx.
 */
using System;

namespace Briririx.DevControl.Common.Misc
{
    public class NetworkEx : SdcException
    {
        public NetworkEx(string message) : base(message)
        {
        }

        public NetworkEx(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class NetworkTimeoutEx : NetworkEx
    {
        public NetworkTimeoutEx(string message) : base(message)
        {
        }

        public NetworkTimeoutEx(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class ZeroBytesReceivedEx : NetworkEx
    {
        public ZeroBytesReceivedEx(string message) : base(message)
        {
        }

        public ZeroBytesReceivedEx(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class NetworkOperationCancelledEx : NetworkEx
    {
        public NetworkOperationCancelledEx(string message) : base(message)
        {
        }

        public NetworkOperationCancelledEx(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
