/*
 * Declares a cursor over matrix records, advanced by MoveNext and restarted by Reset. It exposes
 * the current record as member ranges, with its value, index, caption and unique-name strings,
 * plus row and value counts, hidden-member flags, and Close with IsClosed.
 */
#region Using directives

#region .NET Framework 4


#endregion

#endregion

namespace LanveRel.GridServices
{
    public interface IMatrixIterator
    {
        //properties
        int CurrentIndex { get; }

        MemberRange[] CurrentRecord { get; }
      
        ValueRange CurrentValue { get; }
        int CountValues { get; }

        /// <summary>
        ///  returns number of records (rows)
        /// </summary>
        int Count { get; }
        bool IsClosed { get; }

        bool CurrentRecordHasHiddenRowMembers { get; }
        bool CurrentRecordHasHiddenColMembers { get; }


        //methods
        void Reset();
        void Close();

        string CurrentRecordUniqueNameString();
        string CurrentRecordCaptionString();
        MemberRange CurrentMemberRangeByDimensionality(string dimensionUniqueName);

        bool MoveNext();
    }
}
