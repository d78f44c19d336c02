/*
 * Builds the message text for collection errors as static helpers that return strings. None of
 * them throw, so the caller passes the result to an exception constructor itself.
 */
using System;

namespace Prism.Runtime.Base.Exceptions
{
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class CollectionExceptionStrings
    {
        /// <summary>
        /// Quotes the key exactly as given, so a null key yields "The key '' was not found in the
        /// collection."
        /// </summary>
        public static string KeyNotFoundInCollection(string key)
        {
            return
                "The key '" +
                key +
                "' was not found in the collection.";
        }

        public static string KeyAlreadyExistsInCollection(string key)
        {
            return
                "The key '" +
                key +
                "' already exists in the collection.";
        }

        public static string KeyCannotBeNull()
        {
            return "Key cannnot be null.";
        }

        /// <summary>
        /// The second number is printed as an item count, so IndexOutOfRange(5, 3) gives "Index '5'
        /// is out of range (3 items)."
        /// </summary>
        public static string IndexOutOfRange(
            int actualValue,
            int maxValue)
        {
            return
                "Index '" +
                actualValue.ToString() +
                "' is out of range (" +
                maxValue.ToString() +
                " items).";
        }

        /// <summary>
        /// Meant for negative indexes, so NonNegativeIndex(-1) gives "Index '-1' is out of range.
        /// Must be a non-negative number."
        /// </summary>
        public static string NonNegativeIndex(int actualValue)
        {
            return
                "Index '" +
                actualValue.ToString() +
                "' is out of range.  Must be a non-negative number.";
        }


        public static string RangeOutOfBounds(
            int rangeStartIndex,
            int rangeEndIndex,
            int maxEndIndex)
        {
            return
                "Range (" +
                rangeStartIndex.ToString() +
                " to " +
                rangeEndIndex.ToString() +
                ") is out of bounds.";
        }

        public static string ItemToReplaceNotFound()
        {
            return "Item to replace not found.";
        }
    }
}
