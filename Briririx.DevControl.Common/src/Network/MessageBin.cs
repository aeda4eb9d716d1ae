using System;
using Briririx.DevControl.Common.Misc;

namespace Briririx.DevControl.Common.Network
{
    /// <summary>
    /// Wire format: a 4-byte little-endian body length, then the body, the message as UTF-8 JSON.
    /// </summary>
    public static class MessageBin
    {
        public const int HeaderLen = 4;

        public static byte[] ToBytes(object message)
        {
            var body = JsonSer.ToJsonBytes(message);
            var bytes = new byte[HeaderLen + body.Length];
            BitConverter.GetBytes(body.Length).CopyTo(bytes, 0);
            body.CopyTo(bytes, HeaderLen);
            return bytes;
        }

        public static CntServerResponse GetCntServerResponse(byte[] body)
        {
            return FromBody<CntServerResponse>(body);
        }

        public static DevServerResponse GetDevServerResponse(byte[] body)
        {
            return FromBody<DevServerResponse>(body);
        }

        public static T FromBody<T>(byte[] body)
        {
            return JsonSer.FromJson<T>(body.ToStringFromUtf8());
        }
    }
}
