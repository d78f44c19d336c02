/*
 * Declares a single parameterless Refresh method for objects that can be refreshed.
 */
namespace LanveRel.IntelliAppServices
{
    public interface IRefresh
    {
        void Refresh();
    }
}
