/*
 * Command that opens the XSOR view as a floating view of its environment after the base execution
 * step; Clone yields a new command on the same environment.
 */
namespace Prism.Runtime.AES.Tools.XSAES {
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Managers.EnvSettings;
	using Prism.Runtime.AES.Host;


	[CommandSettingsAttribute("AES_SHOWXSOR", true, false, false)]
	public class ShowXSOR : EnvCommand { 
		public const string Key = "AES_SHOWXSOR";
		public ShowXSOR(Environment env) : base(env) { SupportUI = true; }

		public override void ExecutionBody() {
			base.ExecutionBody();
			_env.FrameManager.ShowFloatingView(typeof(XSOR));
		}

		public override object Clone() {
			return new ShowXSOR(this._env);
		}
	}
}
