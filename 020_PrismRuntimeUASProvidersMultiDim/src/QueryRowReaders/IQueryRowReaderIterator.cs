using System;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders
{
    /// <summary>
    ///     IQueryRowReaderIterator interface for MDX adhering to the client/server paradigm
    ///		where the logic between the MDX client and server is split up. The server does
    ///		the bulk of the work, logic within the client is as simple and as fast as
    ///		possible.
    /// </summary>
    internal interface IQueryRowReaderIterator
    {
        /// <summary>
        ///     Resets the reader to its first row.
        /// </summary>
        void Reset();
        /// <summary>
        ///     Closes the reader, no methods can no longer be invoked.
        /// </summary>
        void Close();
        /// <summary>
        ///     Moves to the next (unitary) row.
        /// </summary>
        bool MoveNext();

        /// <summary>
        ///     Gets the current association's value.
        /// </summary>
        string[] MemberNames { get; }

        /// <summary>
        ///     Gets the current unique name's value.
        /// </summary>
        string[] MemberUniqueNames { get; }

        /// <summary>
        ///     Gets the current members caption.
        /// </summary>
        string[] MemberCaptions { get; }

        /// <summary>
        ///     Gets an indication if the current member has children members.
        /// </summary>
        bool[] MemberHasChildrens { get; }

        /// <summary>
        ///     Gets the member's level's unique name.
        /// </summary>
        string[] MemberLevelUniqueNames { get; }

        /// <summary>
        ///     Gets the current measure's value.
        /// </summary>
        Object Value { get; }

        /// <summary>
        ///     Gets whether the current value is erroneous.
        /// </summary>
        /// <returns>Returns true if an error was detected as a result of the value being empty or NA.</returns>
        bool IsErrorValue { get; }

        /// <summary>
        ///     Indicates whether a current (unitary) measure value is available.
        /// </summary>
        /// <returns>Returns true if the current measure is available in the reader.</returns>
        bool HasValues { get; }

        /// <summary>
        ///     Indicates whether there are rows in the reader.
        /// </summary>
        bool HasRows { get; }
    }
}
