/*
 * Metadata item with a Name and a Cloud that can also hold attachments.
 */
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public interface IMetadata : IHoldAttachment
    {
        string Name { get; }
        Cloud Cloud { get; }
    }
}
