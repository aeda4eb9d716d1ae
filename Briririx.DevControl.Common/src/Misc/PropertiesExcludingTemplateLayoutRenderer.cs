/*
 * Renders event properties as key=value pairs joined by the inherited Separator. Pairs whose key
 * names a message-template parameter are skipped because those values are already in the message,
 * so "Sent {Len}" with Len and Cmd properties yields only "Cmd=...".
 */
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;
using NLog.MessageTemplates;

namespace Briririx.DevControl.Common.Misc
{
    [LayoutRenderer("props-excluding-template")]
    public class PropertiesExcludingTemplateLayoutRenderer : AllEventPropertiesLayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.HasProperties)
                return;
            var first = true;
            var @params = logEvent.MessageTemplateParameters;
            foreach (var prop in logEvent.Properties)
            {
                // A property is kept only when no template parameter has its key as a name.
                if (@params.All(p => p.Name != (string) prop.Key))
                {
                    if (!first)
                        builder.Append(Separator);
                    first = false;
                    builder.Append(prop.Key).Append('=').Append(prop.Value);
                }
            }
        }
    }
}
