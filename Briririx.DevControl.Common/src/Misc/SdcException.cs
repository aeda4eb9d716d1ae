/*
 * Base exception type for this code, carrying a message and optionally an inner exception.
 */
using System;

namespace Briririx.DevControl.Common.Misc
{
    public class SdcException : Exception
    {
        public SdcException(string message) : base(message)
        {
        }

        public SdcException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
