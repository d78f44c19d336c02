/*
 * Slicer input count: none, single or multiple, stored as a byte.
 */
namespace LanveRel.InformationSharing.Documents
{
    public enum SlicerInputType : byte
    {
        None  = 1,

        SingleInput    = 0x02,
        MultipleInputs = 0x03,
    }
}
