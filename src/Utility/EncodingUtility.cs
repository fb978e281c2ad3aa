/*
 * Maps an encoding name from a fixed list to its Encoding object. An unknown or null name falls
 * back to Encoding.Default.
 */
using System.Text;

namespace HDFSViewer.Utility
{
    public static class EncodingUtility
    {
        public static Encoding ConvertEncoding(string name)
        {
            switch (name)
            {
                case "ASCII":
                    return Encoding.ASCII;
                case "UTF8":
                    return Encoding.UTF8;
                case "Unicode":
                    return Encoding.Unicode;
                case "GB2312":
                    // These code pages are looked up by name, and GetEncoding throws if the
                    // runtime does not provide them.
                    return Encoding.GetEncoding("gb2312");
                case "GBK":
                    return Encoding.GetEncoding("gbk");
                case "BigEndianUnicode":
                    return Encoding.BigEndianUnicode;
                case "UTF32":
                    return Encoding.UTF32;
                case "UTF7":
                    return Encoding.UTF7;
                default:
                    return Encoding.Default;
            }
        }
    }
}
