/*
 * Declares a prerequisite that runs against an environment and a host, returns success as a bool,
 * and saves and loads itself as XML. It also declares the host context that exposes a
 * Prerequisites object and RunPrerequisites.
 */
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using System.Xml;

namespace Prism.Runtime.AES.Tools.Prerequisites
{
	public interface IPrerequisite
	{
		PrismEnvironmentType SupportedEnvironment { get; }
				
		bool Run		(Environment env, IPrerequisitesHost host);
		bool Available	{ get; set; }
		string Key		{ get; }

		void Save(XmlTextWriter writer);
		void Load(XmlTextReader reader);
	}

	public interface IPrerequisitesHost : IContext
	{
		Prism.Runtime.AES.Tools.Prerequisites.Prerequisites  Prerequisites { get;  }
		void RunPrerequisites();
	}
}
