/*
 * Gives indexed access to table indexes, together with their count.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface ITableIndexContainer
    {
        ITableIndex this[int index] { get; }
        int Count { get; }
    }
}
