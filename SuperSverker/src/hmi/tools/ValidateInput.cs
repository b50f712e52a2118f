/*
 * Checks single characters typed for a file name against a fixed set of disallowed characters, so
 * keyboard input can be filtered one character at a time.
 */
using System;
using System.Linq;

namespace SuperSverker.hmi.tools
{
    public class ValidateInput
    {
        static public bool ValidateFilenameInputChar(char input)
        {
            char[] invaldChars = InvalidFileNameInputChars();

            // Linear search in a freshly built array on each call; true means the character is
            // allowed.
            return !invaldChars.Contains<char>(input);
        }

        static public char[] InvalidFileNameInputChars()
        {
            // Control codes 0–31 except 8, plus the characters " * / : < > ? \ | that Windows
            // forbids in file names. Code 8 is not in the list, so it passes.
            char[] invalidChars = {'\0', //Null string terminator
                                   (Char)1, (Char)2, (Char)3, (Char)4, (Char)5, (Char)6, (Char)7, 
								   (Char)9,  (Char)10, (Char)11,
								   (Char)12, (Char)13, (Char)14, (Char)15, (Char)16,
                                (Char)17, (Char)18, (Char)19, (Char)20, (Char)21, (Char)22, (Char)23, 
                                (Char)24, (Char)25, (Char)26, (Char)27, (Char)28, (Char)29, (Char)30,
                                (Char)31, '"', '*', '/', ':', '<', '>', '?', '\\', '|'};
            
            return invalidChars;
        }
    }
}
