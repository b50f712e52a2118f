using System;
using System.IO;
using System.Text;

namespace CalcCRC
{
    /// <summary>
    /// CRC-32 (IEEE 802.3, as zip computes it) of a registry backup file: the sum covers every byte
    /// before the line that starts with "CHK_SUM:", and that line holds it as "CHK_SUM: 0x" and hex
    /// digits.
    /// </summary>
    public static class crc32
    {
        private const string ChkSumTag = "CHK_SUM:";
        private static readonly uint[] table = MakeTable();

        private static uint[] MakeTable()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = ((c & 1) != 0) ? (0xEDB88320u ^ (c >> 1)) : (c >> 1);
                }
                t[n] = c;
            }
            return t;
        }

        internal static uint Calc(byte[] data, int length)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = 0; i < length; i++)
            {
                c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            }
            return c ^ 0xFFFFFFFFu;
        }

        /// <summary>
        /// crc is the sum of the bytes before the checksum line (of the whole file when there is
        /// none); true only when the file has a checksum line holding that sum.
        /// </summary>
        public static bool Chk_file_crc32(string fileName, out uint crc)
        {
            byte[] data = File.ReadAllBytes(fileName);
            // ISO-8859-1 keeps one char per byte, so the char index is the byte index.
            string text = Encoding.GetEncoding(28591).GetString(data);
            int end = text.LastIndexOf("\n" + ChkSumTag) + 1;
            if (end == 0 && !text.StartsWith(ChkSumTag))
            {
                end = data.Length;
            }
            crc = Calc(data, end);
            if (end == data.Length)
            {
                return false;
            }
            string stored = text.Substring(end + ChkSumTag.Length).Trim();
            int lineEnd = stored.IndexOfAny(new char[] { '\r', '\n' });
            if (lineEnd >= 0)
            {
                stored = stored.Substring(0, lineEnd).Trim();
            }
            if (stored.StartsWith("0x") || stored.StartsWith("0X"))
            {
                stored = stored.Substring(2);
            }
            uint value;
            return uint.TryParse(stored, System.Globalization.NumberStyles.HexNumber, null, out value) && value == crc;
        }
    }
}
