using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base;

namespace Prism.Web
{
	/// <summary>
	/// Provides a Boolean conditional aspect that will be compared with the current <see cref="Prism.Runtime.Base.CommonConstants.IsDebug"/> value.
	/// </summary>
	public class DebugCondition : Condition
	{
		public DebugCondition() { }

		/// <summary>
		/// Matches when the Debug attribute equals the current build mode.
		/// </summary>
		public DebugCondition(XElement root)
		{
			LoadXml(root);
		}

		[XmlAttribute]
		public bool Debug { get; set; }

		public override bool Evaluate()
		{
			return Debug == CommonConstants.IsDebug;
		}
	}
}
