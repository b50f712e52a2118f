/*
 * Holds four key-character tables, two of letters and two of symbols, each in an upper-case and a
 * lower-case set. Callers read them through the getters. Each list holds 46 characters, written as
 * four rows of eleven plus two more. The getters return the live lists, so a later SetUcLetters or
 * one of its three siblings changes the characters in place, and every holder of a list sees the
 * new ones.
 */
using System;
using System.Collections.Generic;

namespace SuperSverker.hmi.tools
{
    public static class KeyMaps
    {
        /// <summary>
        /// Order matters: the matching setter replaces entries by index, so the n-th character of
        /// its string lands at index n here.
        /// </summary>
        private static List<Char> _ucLetters = new List<char>()
        {
            '‰'             , '!'          , '\\'          , '°'        , 'Ω'         , 'φ'         , 'µ'          , '&'           , '*'         , '('        , ')'         ,
            'Q'             , 'W'          , 'E'           , 'R'        , 'T'         , 'Y'         , 'U'          , 'I'           , 'O'         , 'P'        , '>'         ,
            'A'             , 'S'          , 'D'           , 'F'        , 'G'         , 'H'         , 'J'          , 'K'           , 'L'         , ':'        , '?'         ,
            '^'             , 'Z'          , 'X'           , 'C'        , 'V'         , 'B'         , 'N'          , 'M'           , '{'         , '}'        , '='         ,
                                                                                                                     '[' , ']'
        };

        private static List<Char> _lcLetters = new List<char>()
        {
            '%'             , '1'          , '2'           , '3'        , '4'         , '5'         , '6'          , '7'           , '8'         , '9'        , '0'         ,
            'q'             , 'w'          , 'e'           , 'r'        , 't'         , 'y'         , 'u'          , 'i'           , 'o'         , 'p'        , '<'         ,
            'a'             , 's'          , 'd'           , 'f'        , 'g'         , 'h'         , 'j'          , 'k'           , 'l'         , ';'        , '/'         ,
            '-'             , 'z'          , 'x'           , 'c'        , 'v'         , 'b'         , 'n'          , 'm'           , ','         , '.'        , '+'         ,
                                                                                        '(' ,                   ')'
        };

        /// <summary>
        /// The symbol tables have the same 46-entry layout, and their order is the order in which
        /// the symbol setters expect their strings.
        /// </summary>
        private static List<Char> _ucSymbols = new List<char>()
        {
            '@'              , '¡'           , '|'        , '£'        , '$'        , '€'        , '{'        , '}'         , '\''       , '´'        , '`'        ,
            'Ã'              , 'Æ'           , 'Ê'        , 'Ë'        , 'È'        , 'Ÿ'        , 'Ü'        , 'Î'         , 'Ô'        , 'Õ'        , 'Å'        ,
            'Ä'              , 'Â'           , 'À'        , 'Á'        , 'É'        , 'Ù'        , 'Ú'        , 'Û'         , 'Ï'        , 'Ö'        , '¿'        ,
            '_'              , 'Ž'           , 'Ø'        , 'Ç'        , 'Ý'        , 'ß'        , 'Ñ'        , '¹'         , '²'        , '³'        , '≠'        ,
                                                           '(' ,                ')'
        };

        private static List<Char> _lcSymbols = new List<char>()
        {
            '§'              , '≤'           , '≥'        , 'ƒ'        , 'ω'        , '®'        , '™'        , '©'         , '÷'        , '×'        , '~'        ,
            'ã'              , 'æ'           , 'ê'        , 'ë'        , 'è'        , 'ÿ'        , 'ü'        , 'î'         , 'ô'        , 'õ'        , 'å'        ,
            'ä'              , 'â'           , 'à'        , 'á'        , 'é'        , 'ù'        , 'ú'        , 'û'         , 'ï'        , 'ö'        , 'Ð'        ,
            '¶'              , '¥'           , 'ø'        , 'ç'        , 'ý'        , 'Þ'        , 'ñ'        , '¼'         , '½'        , '¾'        , '±'        ,
                                                           '(' ,                            'Ç'
        };

        /// <summary>
        /// Returns the list itself, so callers can also change entries directly.
        /// </summary>
        public static List<Char> ucLetters
        {
            get { return _ucLetters; }
        }

        public static List<Char> lcLetters
        {
            get { return _lcLetters; }
        }

        public static List<Char> ucSymbols
        {
            get { return _ucSymbols; }
        }

        public static List<Char> lcSymbols
        {
            get { return _lcSymbols; }
        }

        /// <summary>
        /// Expects a string of exactly 46 characters. A shorter or longer string is ignored without
        /// any error.
        /// </summary>
        public static void SetUcLetters(string letters)
        {
            SetkeyChars(_ucLetters, letters);
        }

        public static void SetLcLetters(string letters)
        {
            SetkeyChars(_lcLetters, letters);
        }

        public static void SetUcSymbols(string symbols)
        {
            SetkeyChars(_ucSymbols, symbols);
        }

        public static void SetLcSymbols(string symbols)
        {
            SetkeyChars(_lcSymbols, symbols);
        }

        /// <summary>
        /// Copies keyStr into keyList position by position, and only when the lengths match. For
        /// example, a 46-character string replaces all 46 entries, while 45 characters change
        /// nothing. A null keyStr throws when its Length is read.
        /// </summary>
        private static void SetkeyChars(List<Char> keyList, string keyStr)
        {
            if (keyStr.Length == keyList.Count)
            {
                for (int i = 0; i < keyStr.Length; ++i)
                {
                    // Assigning by index keeps the list's size and identity, so references handed
                    // out by the getters stay valid.
                    keyList[i] = keyStr[i];
                }
            }
        }
    }
}
