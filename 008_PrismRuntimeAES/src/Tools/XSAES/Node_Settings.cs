/*
 * Node for the settings segment: it lists every settings object the SettingsManager returns for
 * this environment, or resolves the next segment by name and continues into it as a Node_Object.
 */
namespace Prism.Runtime.AES.Tools.XSAES {
	using Prism.Runtime.AES.Host;
	using System.Collections.Generic;
	using Prism.Runtime.AES.Managers.EnvSettings;
	
	/// <summary>
	/// XS Node for EnvSettings resources
	/// </summary>
	public class Node_Settings : Node {
		public const string _Name = "settings";
		/// <summary>
		/// Filled by CanDo with the settings named by the current segment; Do wraps it in a fresh
		/// Node_Object that consumes the following segment.
		/// </summary>
		EnvSettingsBase _settings;

		public Node_Settings(Environment env)
			: base(env, Node_Settings._Name) {
			
		}

		public override List<Node> GetAll() {
			var settings = ApplicationInstance.Instance.SettingsManager.GetAll(this.Environment);
			var nodes = new List<Node>(settings.Length);
			for (int i = 0; i < settings.Length; i++) {
				nodes.Add(new Node_Object(this.Environment,settings[i]));
			}
			return nodes;
		}

		protected override void CanDo(Data data) {
			_settings = ApplicationInstance.Instance.SettingsManager.GetSettings(base.Environment, data.Current);
			if (_settings == null) {
				data.Terminated = true;
				data.ResultMsg.Append("EnvSettings named ");
				data.ResultMsg.Append(data.Current);
				data.ResultMsg.Append("Cannot be found @ hosting Environment");
			}
		}

		protected override void Do(Data data) {
			(new Node_Object(base.Environment, _settings)).Process(data);
		}
	}
}
