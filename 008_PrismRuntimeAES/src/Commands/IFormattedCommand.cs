/*
 * Declares a command that carries a settable integer enum value and a menu name.
 */
namespace Prism.Runtime.AES.Commands
{
    public interface IFormattedCommand
    {
        int EnumValue { get; set; }
        string MenuName { get; set; }
    }
}
