/*
 * Base for conditions that choose a source: subclasses decide Evaluate, and LoadXml turns the
 * first child element, if there is one, into the Source through Source.Create.
 */
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Web
{
    public abstract class Condition : XmlAble
	{
		Source _source;
		public abstract bool Evaluate();
		
		public Source Source { get { return _source; } }

		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);

			var source = default(XElement);
			if ((source = root.Elements().FirstOrDefault()) == null)
				return;

			_source = Source.Create(source);
		}

	}
}
