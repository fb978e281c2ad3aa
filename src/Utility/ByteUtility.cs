/*
 * Converts between bytes and hyphen-separated hex text such as "0A-FF". That is the format
 * BitConverter.ToString produces, so the two methods round-trip.
 */
using System;
using System.Globalization;
using System.IO;

namespace HDFSViewer.Utility
{
    public static class ByteUtility
    {
        /// <summary>
        ///     将16进制字符串转换为字节流
        /// </summary>
        /// <param name="hex">须为 XX-XX-XX-XX 的格式</param>
        /// <returns></returns>
        public static MemoryStream GetBytesFromHexString(string hex)
        {
            MemoryStream ms = new MemoryStream();
            try
            {
                int i = 0;
                // Reads two hex digits at a time, each followed by "-" or the end. For "0A-FF",
                // i=0 writes 0x0A and steps 3; i=3 ends the string, writes 0xFF and steps 2. Empty
                // text gives an empty stream. The stream's position is left at its end.
                while (i < hex.Length)
                {
                    if (i + 2 == hex.Length || hex[i + 2] == '-')
                    {
                        ms.WriteByte(byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber));
                        if (i + 2 == hex.Length) i += 2;
                        else i += 3;
                    }
                    else
                    {
                        // A bad separator, an odd length that indexes past the end, unparsable
                        // digits or null input all yield null rather than partial bytes.
                        ms = null;
                        break;
                    }
                }
            }
            catch
            {
                ms = null;
            }
            return ms;
        }

        /// <summary>
        ///     字节转16进制字符串
        /// </summary>
        /// <param name="bytes">字节</param>
        /// <returns>16进制字符串</returns>
        public static string GetHexStringFromBytes(byte[] bytes)
        {
            return BitConverter.ToString(bytes);
        }
    }
}
