/*
 * Wraps Newtonsoft.Json with default settings to turn objects into indented or compact JSON text,
 * or into UTF-8 bytes, and back into typed objects.
 */
using Newtonsoft.Json;

namespace Briririx.DevControl.Common.Misc
{
    public static class JsonSer
    {
        public static bool PrintJson { get; set; } = false;

        public static string ToJsonFormatted(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static byte[] ToJsonBytes(object obj)
        {
            // The compact form is encoded as UTF-8 through GetBytesUtf8 from Extensions.
            return ToJson(obj).GetBytesUtf8();
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
