using System;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Contains left form supporting criterias values
    /// </summary>
    public enum CriteriaLeftElements : Byte
    {
        /// <summary>
        /// Explicit byte values; 0 is not a defined element.
        /// </summary>
        MeasuredValue = 0x01,
        MemberAttribute = 0x02
    }
}
