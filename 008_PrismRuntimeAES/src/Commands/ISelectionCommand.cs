/*
 * Declares a command that holds one selected object of any type, which can be read and set.
 */
using Prism.Runtime.AES.Documents;

namespace Prism.Runtime.AES.Commands
{
    public interface ISelectionCommand
    {
        object SelectedObject { get; set; }
    }
}
