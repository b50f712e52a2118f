// Stands in for the instrument's boards on the CAN bus: reads Boards.txt, the boards and what
// their object dictionaries hold at power-on (format described at the top of that file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Boards
{
    static class DataFile
    {
        internal static List<Board> Load(string path)
        {
            List<Board> boards = new List<Board>();
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                lineNo++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                List<string> f = Split(line);
                try
                {
                    if (f[0] == "board")
                    {
                        boards.Add(new Board(f[1], Number(f[2]), Number(f[3])));
                        continue;
                    }
                    if (f[0] == "wire")
                    {
                        foreach (Board board in Match(boards, f[1]))
                            board.Wires[f[2]] = f[3];
                        continue;
                    }
                    if (f[0] == "delay")
                    {
                        foreach (Board board in Match(boards, f[1]))
                            board.Delays[f[2]] = Number(f[3]);
                        continue;
                    }
                    string[] who = f[0].Split('/');
                    int index = Number(f[1]);
                    foreach (Board board in Match(boards, who[0]))
                    {
                        Dictionary<int, byte[]> od = who.Length == 1 ? board.Common
                            : who[1] == "bl" ? board.BootLoader : board.Application;
                        if (f[2] == "*")
                        {
                            // An array: the count of 4-character words at subindex 0, the words from 1.
                            byte[] text = Encoding.ASCII.GetBytes(f[3].Substring(1, f[3].Length - 2));
                            int count = (text.Length + 3) / 4;
                            od[Board.Key(index, 0)] = BitConverter.GetBytes(count);
                            for (int i = 0; i < count; i++)
                            {
                                byte[] word = new byte[4];
                                Array.Copy(text, i * 4, word, 0, Math.Min(4, text.Length - i * 4));
                                od[Board.Key(index, i + 1)] = Word(word, f[3][0]);
                            }
                        }
                        else
                        {
                            od[Board.Key(index, Number(f[2]))] = Value(f[3]);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new FormatException(string.Format("{0} line {1}: {2}", path, lineNo, e.Message), e);
                }
            }
            return boards;
        }

        /// <summary>"*" is every board, a digit every board of that type, else the board of that name.</summary>
        static IEnumerable<Board> Match(List<Board> boards, string who)
        {
            foreach (Board board in boards)
            {
                if (who == "*" || who == board.Name || who == board.Type.ToString(CultureInfo.InvariantCulture))
                    yield return board;
            }
        }

        static List<string> Split(string line)
        {
            List<string> fields = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i])) { i++; continue; }
                if (line[i] == '#') break;
                int start = i;
                if (line[i] == '"' || line[i] == '\'')
                {
                    i = line.IndexOf(line[i], i + 1) + 1;
                    if (i == 0) throw new FormatException("unclosed quote");
                }
                else
                {
                    while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
                }
                fields.Add(line.Substring(start, i - start));
            }
            return fields;
        }

        static int Number(string s)
        {
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return unchecked((int)uint.Parse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            return int.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A number, or four characters: "R01E" puts the first character in the most significant
        /// byte (0x52303145), 'R01E' in the least significant one.
        /// </summary>
        static byte[] Value(string s)
        {
            if (s[0] == '"' || s[0] == '\'')
            {
                byte[] word = new byte[4];
                byte[] text = Encoding.ASCII.GetBytes(s.Substring(1, s.Length - 2));
                Array.Copy(text, word, Math.Min(4, text.Length));
                return Word(word, s[0]);
            }
            return BitConverter.GetBytes(Number(s));
        }

        /// <summary>The value's little-endian bytes; quote '"' sends the first character last.</summary>
        static byte[] Word(byte[] chars, char quote)
        {
            if (quote == '"')
                Array.Reverse(chars);
            return chars;
        }
    }
}
