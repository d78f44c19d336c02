/*
 * Defines an environment command registered under the ENV_ToggleFullScreen key, flagged to support
 * UI and not to support undo.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;

namespace Prism.Applications.Desktop.Common.Commands
{
	[CommandSettings(Key, true, true)]
	public class ToggleFullScreen : EnvCommand
	{
		/// <summary>
		/// The CommandSettings attribute above also reads this key.
		/// </summary>
		public const string Key = "ENV_ToggleFullScreen";

		public ToggleFullScreen(Environment env) : base(env)
		{
			SupportUI = true;
			SupportUndo = false;
		}

		public override void ExecutionBody()
		{
		}
	}
}
