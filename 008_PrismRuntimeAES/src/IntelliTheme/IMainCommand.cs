using System.Drawing;

namespace Prism.Runtime.AES.IntelliTheme
{
	/// <summary>
	/// A font command that forwards its font to the other ChangeFont commands (Bold, Italic,
	/// Underline) when it is the root one.
	/// </summary>
	public interface IMainCommand
	{
		bool IsRootChangeFontCommand { get; }
		Font NewFont { get; }
		Font PreviousFont { get; set; }
	}
}
