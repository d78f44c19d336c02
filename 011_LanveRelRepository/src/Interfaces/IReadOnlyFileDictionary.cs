/*
 * Declares a read-only collection of files that can be looked up by position or by file name,
 * counted and tested for membership.
 */
namespace LanveRel.Repository.Interfaces
{
    //Interface Definition:
    public interface IReadOnlyFileDictionary
    {
        int IndexOf(IFile folder);
        int IndexOf(string fileName);

        bool Contains(IFile file);
        bool Contains(string fileName);

        int Count { get; }

        IFile this[int index] { get; }

        IFile this[string fileName] { get; }
    }
}
