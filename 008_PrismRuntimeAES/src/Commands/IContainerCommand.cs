/*
 * Declares two integer selection indexes, element and object, that a command can carry.
 */
namespace Prism.Runtime.AES.Commands
{
    public interface IContainerCommand
    {
        int SelectedElement { get; set; }
        int SelectedObject { get; set; }
    }
}
