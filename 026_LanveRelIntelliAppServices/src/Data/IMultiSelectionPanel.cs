/*
 * Declares one read-write boolean flag, IsMultiSelection, that implementers must expose.
 */
namespace LanveRel.IntelliAppServices.Data
{
    public interface IMultiSelectionPanel
    {
        bool IsMultiSelection
        {
            get;
            set;
        }
    }
}
