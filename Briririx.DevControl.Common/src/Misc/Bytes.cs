/*
 * Converts byte arrays to and from upper-case hex text and copies or compares byte ranges, all as
 * stateless static helpers.
 */
using System;
using System.Linq;
using System.Text;

namespace Briririx.DevControl.Common.Misc
{
    public static class Bytes
    {
        public static string ToHex(this byte[] bytes, int offset = 0, int len = -1)
        {
            // A negative or too-large len is clamped to the bytes left after offset, so 5 bytes
            // with offset 2 give len 3, and an offset past the end gives an empty string.
            if (len < 0 || len > bytes.Length - offset)
                len = Math.Max(0, bytes.Length - offset);

            var sb = new StringBuilder(len * 2);

            var hexAlphabet = "0123456789ABCDEF";

            for (var i = 0; i < len; i++)
            {
                var b = bytes[offset + i];
                // The high nibble is written first, so 0x3C appends '3' then 'C'.
                sb.Append(hexAlphabet[b >> 4]);
                sb.Append(hexAlphabet[b & 0x0F]);
            }
            return sb.ToString();
        }


        public static byte[] FromHex(string hex)
        {
            byte[] res = new byte[hex.Length / 2];

            // В шестн. строке могут быть символы <пробел>, <перевод строки> , быть может другие.
            // Сигнализируем об ошибке. Остальные варианты - просто пропускаем invalid коды.
            var hexValues = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 0xA, 0xB, 0xC, 0xD, 0xE, 0xF };
            int resPos = 0;
            for (var i = 0; i < hex.Length; i += 2)
            {
                // The upper-cased character indexes the table by its distance from '0'. Digits
                // give 0 to 9, 'A' to 'F' give 10 to 15, and ':' to '@' give 0, so "1f" becomes
                // 0x1F.
                res[resPos] = (byte) (hexValues[Char.ToUpper(hex[i]) - '0'] << 4 | hexValues[Char.ToUpper(hex[i + 1]) - '0']);
                resPos++;
            }

            return res;
        }

        public static byte[] SubBytes(this byte[] src, int offset, int len = -1)
        {
            // A len of -1 copies from offset to the end of src.
            if (len == -1)
                len = src.Length - offset;

            var result = new byte[len];
            Buffer.BlockCopy(src, offset, result, 0, len);
            return result;
        }

        /// <summary>
        /// Returns true only when both arrays are non-null and the len1 bytes of a1 starting at
        /// offset1 equal all of a2.
        /// </summary>
        public static bool Compare(byte[] a1, int offset1, int len1, byte[] a2)
        {
            if (a1 == null || a2 == null)
                return false;
            var len2 = a2.Length;
            if (len1 != len2)
                return false;
            for (var i = 0; i < len1; i++)
            {
                if (a1[i + offset1] != a2[i])
                    return false;
            }
            return true;
        }
    }
}
