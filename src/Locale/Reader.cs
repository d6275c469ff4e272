/*
 * Parses locale text held as UTF-8 bytes into a key-to-value dictionary in a single forward pass.
 * ReadLine advances a shared offset, and ReadDictionary keeps only lines starting with "tr ",
 * splitting each at its first '='. For example, a line tr "Hello" = "Bonjour" yields key Hello and
 * value Bonjour.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Locale
{
    public class Reader
    {
        // The entire file is stored in memory as a byte array
        byte[] mBuffer;

        /// <summary>
        /// Only moves forward and is never reset, so a second ReadDictionary call on the same
        /// Reader returns an empty dictionary.
        /// </summary>
        int mOffset;

        public Reader(byte[] bytes) { mBuffer = bytes; }
        public Reader(TextAsset asset) { mBuffer = asset.bytes; }

        /// <summary>
        /// A null buffer reads as empty rather than throwing.
        /// </summary>
        public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

        static string ReadLine(byte[] buffer, int start, int count) { return Encoding.UTF8.GetString(buffer, start, count); }

        /// <summary>
        /// Read a single line from the buffer.
        /// </summary>
        public string ReadLine()
        {
            // Ignore leading control characters
            int max = mBuffer.Length;
            while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;

            // Find the end of the line
            int end = mOffset;

            // Bytes below 32, including CR, LF and tabs, were skipped above, so blank lines never
            // produce entries.
            if (end < max)
            {
                for (; ; )
                {
                    if (end < max)
                    {
                        int val = mBuffer[end++]; if (val == '\n' || val == '\r') break;
                    }
                    else
                    {
                        // Pushes end one past the buffer so the count below still drops nothing.
                        // For a buffer "ab", end becomes 3 and the count is 2.
                        ++end; break;
                    }
                }

                // The minus one removes the terminator; for "ab\n", end is 3 and "ab" is returned.
                string line = ReadLine(mBuffer, mOffset, end - mOffset - 1);
                mOffset = end;
                return line;
            }
            mOffset = max;
            return null;
        }

        public Dictionary<string, string> ReadDictionary()
        {
            var dict = new Dictionary<string, string>();

            var kPairSplitChar = new char[] { '=' };
            var kValueTrimChar = new char[] { '"' };

            // Read the entire file
            while (canRead)
            {
                string line = ReadLine();
                if (line == null) break;

                // The prefix check is case-sensitive and needs the trailing space. Any other line
                // is ignored.
                if (line.StartsWith("//") || !line.StartsWith("tr ")) continue;

                // Splitting into at most two parts lets values contain '='. A line such as "tr =x"
                // leaves one part and is skipped.
                string[] split = line.Remove(0, 3).Split(kPairSplitChar, 2, System.StringSplitOptions.RemoveEmptyEntries);
                if (split.Length == 2)
                {
                    // Surrounding whitespace and any number of surrounding double quotes are
                    // removed from the key.
                    string key = split[0].Trim().Trim(kValueTrimChar);
                    string val = split[1].Trim();
                    // The first and last characters are dropped without being checked. A quoted
                    // "ab" becomes ab, an unquoted hello becomes ell, and a two-character value
                    // stays as is.
                    string value = val.Length > 2 ? val.Substring(1, val.Length - 2) : val;
                    // A repeated key overwrites the earlier value.
                    dict[key] = value;

                }
            }
            return dict;
        }
    }
}
