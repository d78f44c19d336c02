using System.Xml.Linq;

namespace RenneTia.Shared.VirtualMergedColumns
{
    /// <summary>
    /// Reads the virtual-merge mark that a linked column carries in its saved XML.
    /// </summary>
    public static class VirtualIndicationsGenerator
    {
        public const string IsVirtuallyMergedAttribute = "IsVirtuallyMerged";

        /// <summary>
        /// True when the linked column element has IsVirtuallyMerged="true" (any case); a missing
        /// or unreadable attribute means the column is not virtually merged.
        /// </summary>
        public static bool HasVirtualMergeIndication(XElement linkedColumnXml)
        {
            XAttribute att = linkedColumnXml == null ? null : linkedColumnXml.Attribute(IsVirtuallyMergedAttribute);
            bool merged;
            return att != null && bool.TryParse(att.Value, out merged) && merged;
        }
    }
}
