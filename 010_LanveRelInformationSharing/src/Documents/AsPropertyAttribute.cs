using System;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Marks a document member that is shown and stored as one of the document's properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AsPropertyAttribute : Attribute
    {
        /// <summary>
        /// The member is written even when it holds its default value.
        /// </summary>
        public bool AlwaysSerialize { get; set; }
    }
}
