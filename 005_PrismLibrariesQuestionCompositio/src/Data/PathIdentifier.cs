using System;
using System.Collections.Specialized;
using System.Text;

namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// Splits and joins dotted paths whose segments may be bracketed, such as [Time].[2010].Q1.
    /// </summary>
    public class PathIdentifier
    {
        private const char OPENING_DELIMITER = '[';
        private const char CLOSING_DELIMITER = ']';
        private const char SEPARATOR = '.';

        /// <summary>
        /// Returns the index of the last character before the next separator or the end. For
        /// example, "ab.c" from 0 returns 1.
        /// </summary>
        private static int HandleUndelimited(string path, int index)
        {
            while (index < path.Length &&
                   path[index] != SEPARATOR)
                index++;

            // Subtracting one makes the result inclusive, matching the length arithmetic in
            // GetSegments.
            return index - 1;
        }

        /// <summary>
        /// Returns the inclusive index of the closing bracket. A doubled "]]" counts as an escaped
        /// bracket inside the segment. For example, "[a]]b].c" from 0 returns 5.
        /// </summary>
        private static int HandleDelimited(string path, int index)
        {
            index++; // skip over the open delimiter

            while (index < path.Length)
            {
                if (path[index] == CLOSING_DELIMITER)
                {
                    // if we are not at the last character and the next character
                    // is also a valid delimiter, we will skip over it.
                    if (index == path.Length - 1)
                    {
                        // avoid the offset subtraction
                        index++;
                        // The bracket is the last character, so the segment ends at the end of the
                        // string.
                        break;
                    }
                    else if (path[index + 1] == CLOSING_DELIMITER)
                    {
                        index += 2;
                        continue;
                    }

                    index++;
                    break;
                }

                index++;
            }

            // If no closing bracket is found, this returns the last index, so the segment runs to
            // the end of the string.
            return index - 1;
        }

        // summary:	Gets the segments.
        // param name="path">	The path to split.
        // returns:	The segments.
        public static StringCollection GetSegments(string path)
        {

            if (path == null)
                throw new ArgumentNullException("path");

            int index = 0;
            int length;
            int newIndex;
            StringCollection paths = new StringCollection();

            // Separators between segments are skipped, so "a..b" yields "a" and "b" with no empty
            // segment.
            while (index < path.Length)
            {
                if (path[index] == OPENING_DELIMITER)
                {
                    // find the closing delimiter and add to the path
                    newIndex = HandleDelimited(path, index);
                    // Delimited segments keep their brackets. For example, "[Time].x" yields
                    // "[Time]" and then "x".
                    length = newIndex - index + 1;

                    paths.Add(path.Substring(index, length));

                    // This resumes just after the segment; the following separator is consumed by
                    // the branch below.
                    index = newIndex + 1;
                    continue;
                }
                else if (path[index] == SEPARATOR)
                {
                    index++;
                    continue;
                }

                // undelimited string; find end
                newIndex = HandleUndelimited(path, index);
                length = newIndex - index + 1;

                paths.Add(path.Substring(index, length));

                index = newIndex + 1;
            }

            return paths;
        }

        // summary:	Gets a path identifier.
        // param name="segments">	The segments.
        // param name="addDelimiters">	true to add delimiters.
        // returns:	The path identifier.
        public static string GetPathIdentifier(StringCollection segments, bool addDelimiters)
        {

            if (segments == null)
                throw new ArgumentNullException("segments");

            StringBuilder strB = new StringBuilder();

            if (addDelimiters)
            {
                for (int i = 0; i < segments.Count; i++)
                {
                    // check to see if the string already
                    // has delimiters
                    if (segments[i][0] == OPENING_DELIMITER &&
                        segments[i][segments[i].Length - 1] == CLOSING_DELIMITER)
                    {
                        strB.Append(segments[i]);
                    }
                    else
                    {
                        // add the opening delimiter
                        strB.Append(OPENING_DELIMITER);

                        // add the string segment
                        strB.Append(segments[i]);

                        // add the closing delimiter
                        strB.Append(CLOSING_DELIMITER);
                    }

                    if (i < segments.Count - 1)
                        strB.Append(SEPARATOR);
                }
            }
            else
            {
                // Without delimiters, segments are joined verbatim with "." between them.
                for (int i = 0; i < segments.Count; i++)
                {
                    strB.Append(segments[i]);

                    // add the separator
                    if (i < segments.Count - 1)
                        strB.Append(SEPARATOR);
                }
            }

            return strB.ToString();

        }// GetPathIdentifier(StringCollection, bool)
    }
}
