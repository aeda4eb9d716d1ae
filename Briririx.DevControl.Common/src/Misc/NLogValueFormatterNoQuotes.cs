/*
 * Wraps another NLog value formatter. For string values it forces the "l" (literal) format so they
 * are rendered without quotes, and it passes every other value through with its own format.
 */
using System;
using NLog;
using NLog.MessageTemplates;

namespace Briririx.DevControl.Common.Misc
{
    public class NLogValueFormatterNoQuotes : IValueFormatter
    {
        private readonly IValueFormatter _defaultFormatter;

        public NLogValueFormatterNoQuotes(IValueFormatter defaultFormatter)
        {
            _defaultFormatter = defaultFormatter;
        }

        public bool FormatValue(object value, string format, CaptureType captureType, IFormatProvider formatProvider,
            System.Text.StringBuilder builder)
        {
            // Any format given for a string is overridden.
            if (value is string)
                format = "l";
            return _defaultFormatter.FormatValue(value, format, captureType, formatProvider, builder);
        }
    }
}
