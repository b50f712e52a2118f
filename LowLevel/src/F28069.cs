/*
 * Reads and writes hex files whose data fields hold 16-bit words. HexRecord parses and formats
 * single records. F28069Memory loads one or more files into its Memory<UInt16> base, combining
 * extended linear address records with record addresses to form full addresses. It then reads
 * version fields from fixed addresses or writes the image back as hex. Loading relies on
 * Memory.Add throwing IndexOutOfRangeException on overlap, which the static AllowOverlap switch
 * turns into word-by-word overwriting.
 */
using System;
using System.IO;

namespace LowLevel
{
    /// <summary>
    /// Record layout: ':' then a byte count (2 hex digits), a 16-bit address (4), a type (2), data
    /// as 4-digit words, and a checksum in the last two characters. The word count is the byte
    /// count halved, so a count of 0x20 gives 16 words.
    /// </summary>
    public class HexRecord
    {
        public const int DATA = 0x00;
        public const int EOF = 0x01;
        public const int ELA = 0x04;
        /// <summary>
        /// words must hold at least wordCount entries. A missing ':' or a checksum mismatch raises
        /// FormatException, and non-hex text raises the number parser's FormatException. Returns
        /// the word count; address and type are set before the data is read.
        /// </summary>
        public static int Parse(string line, out int address
            , out int type, ushort[] words)
        {
            if (line[0] != ':')
                throw new FormatException(line);
            int wordCount = byte.Parse(line.Substring(1, 2),
                System.Globalization.NumberStyles.HexNumber) / 2;
            address = ushort.Parse(line.Substring(3, 4),
                System.Globalization.NumberStyles.HexNumber);
            type = byte.Parse(line.Substring(7, 2),
                System.Globalization.NumberStyles.HexNumber);
            for (int wordIndex = 0; wordIndex < wordCount; wordIndex++)
                words[wordIndex] = ushort.Parse(
                    line.Substring(9 + wordIndex * 4, 4),
                    System.Globalization.NumberStyles.HexNumber);
            var checksum = byte.Parse(
                line.Substring(line.Length - 2, 2),
                System.Globalization.NumberStyles.HexNumber);
            if (checksum != Checksum(address, type, words, 0, wordCount))
                throw new FormatException();
            return wordCount;
        }
        /// <summary>
        /// Sums the byte count, both address bytes, the type and both bytes of each word. Example:
        /// Format(0, ELA, 0x003F) sums 2 + 0 + 0 + 4 + 0x00 + 0x3F = 69, and (-69) &amp; 0xff =
        /// 0xBB, giving ":02000004003FBB".
        /// </summary>
        static int Checksum(int address, int type,
            ushort[] words, int wordIndex, int wordCount)
        {
            // two's complement of low byte
            int sum = wordCount * 2 + (address >> 8) + (address & 0xff) + type;
            while (wordCount-- > 0)
                sum += (words[wordIndex] >> 8) + (words[wordIndex++] & 0xff);
            return (-sum) & 0xff;
        }
        public static string Format(int address, int type,
            ushort[] words, int wordIndex, int wordCount)
        {
            var checksum = Checksum(address, type, words, wordIndex, wordCount);
            var sb = new System.Text.StringBuilder();
            // The count field is written in bytes, so wordCount * 2, matching what Parse halves.
            sb.AppendFormat(":{0:X2}{1:X4}{2:X2}", wordCount * 2, address, type);
            while (wordCount-- > 0)
                sb.AppendFormat("{0:X4}", words[wordIndex++]);
            sb.AppendFormat("{0:X2}", checksum);
            return sb.ToString();
        }
        /// <summary>
        /// With no words this yields the EOF record ":00000001FF", since the sum is 1 and (-1)
        /// &amp; 0xff = 0xFF.
        /// </summary>
        public static string Format(int address, int type,
            params ushort[] words)
        {
            return Format(address, type, words, 0, words.Length);
        }
    }
    public class F28069Memory : Memory<UInt16>
    {
        /// <summary>
        /// Page size 0x4000 means ranges only join when the existing one begins in the same
        /// 0x4000-word page, and unset cells read as 0. Files are loaded in argument order, and
        /// each file starts with upper address bits of zero.
        /// </summary>
        public F28069Memory(params string[] paths)
            : base(0x4000, 0)
        {
            foreach (var path in paths)
            {
                using (TextReader reader = File.OpenText(path))
                {
                    int pageSelect = 0;
                    bool endOfFile = false;
                    // Stops at the EOF record or at the end of the text, whichever comes first;
                    // lines after EOF are not parsed.
                    for (string line = reader.ReadLine(); !endOfFile && line != null; line = reader.ReadLine())
                    {
                        // 127 words covers the largest record a one-byte count allows (255/2 = 127).
                        var words = new UInt16[127];
                        int address, type, wordCount = HexRecord.Parse(line, out address, out type, words);
                        switch (type)
                        {
                            case HexRecord.DATA:
                                try
                                {
                                    // pageSelect supplies bits 16 and up and the record supplies
                                    // the low 16 bits. For example, after an ELA word of 0x003F, a
                                    // record at 0x8000 lands at 0x3F8000.
                                    Add(pageSelect | address, words, 0, wordCount);
                                }
                                catch (IndexOutOfRangeException)
                                {
                                    // When AllowOverlap is set, an overlapping record is written word by
                                    // word through the indexer, overwriting existing cells and
                                    // appending the rest.
                                    if (!AllowOverlap)
                                        throw;
                                    for (int wordIndex = 0; wordIndex < wordCount; wordIndex++)
                                        this[pageSelect | address++] = words[wordIndex];
                                }
                                break;
                            case HexRecord.EOF:
                                endOfFile = true;
                                break;
                            case HexRecord.ELA:
                                // Applies to every following data record in this file until the
                                // next ELA record.
                                pageSelect = words[0] << 16;
                                break;
                            default:
                                // Any other record type aborts the load with
                                // NotImplementedException.
                                throw new NotImplementedException();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Static, so it applies to every F28069Memory constructed while it is set.
        /// </summary>
        public static bool AllowOverlap;
        /// <summary>
        /// Type, Major and Minor each combine two adjacent 16-bit cells into an int, with the low
        /// word at the lower address. Which addresses are read depends on whether Start, the lowest
        /// loaded address, is at or above 0x3E8000; in that case Type is 0. Cells never loaded read
        /// as 0, and Start throws when nothing is loaded.
        /// </summary>
        public int Type
        {
            get
            {
                if (Start >= 0x3E8000)
                    return 0;
                return this[0x3D8104] | (this[0x3D8105] << 16);
            }
        }
        public int Major
        {
            get
            {
                if (Start >= 0x3E8000)
                    return this[0x3F3EFE] | (this[0x3F3EFF] << 16);
                return this[0x3D8100] | (this[0x3D8101] << 16);
            }
        }
        public int Minor
        {
            get
            {
                if (Start >= 0x3E8000)
                    return this[0x3F3F00] | (this[0x3F3F01] << 16);
                return this[0x3D8102] | (this[0x3D8103] << 16);
            }
        }
        public void SaveHex(string path)
        {
            using (TextWriter writer = File.CreateText(path))
            {
                foreach (var range in Ranges.Values)
                {
                    // Each range gets its own ELA record carrying its upper 16 address bits. A
                    // range crossing a 64K boundary gets a new ELA record at the boundary.
                    int page = range.Start >> 16;
                    writer.WriteLine(HexRecord.Format(0x0000, HexRecord.ELA, (ushort)page));
                    // Data is emitted 16 words per line, split at 64K boundaries; the last line
                    // holds whatever remains.
                    for (int address = range.Start; address < range.End; )
                    {
                        if ((address >> 16) != page)
                        {
                            page = address >> 16;
                            writer.WriteLine(HexRecord.Format(0x0000, HexRecord.ELA, (ushort)page));
                        }
                        // Example: at 0x3FFFF8 only 0x10000 - 0xFFF8 = 8 words fit before the
                        // boundary, so that line holds 8 words and the next address, 0x400000,
                        // triggers a new ELA record. SubRange further trims the last line of a
                        // range to its End.
                        int count = Math.Min(0x10, 0x10000 - (address & 0xffff));
                        writer.WriteLine(HexRecord.Format(address & 0xffff, HexRecord.DATA, range.SubRange(address, count).ToArray()));
                        address += count;
                    }
                }
                // A single EOF record closes the file after all ranges.
                writer.WriteLine(HexRecord.Format(0x0000, HexRecord.EOF));
            }
        }
    }
}
