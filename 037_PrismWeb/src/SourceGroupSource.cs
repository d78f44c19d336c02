/*
 * Composite source whose members come from the element's child nodes, one Source.Create per node
 * including text, and LoadXml replaces any earlier members. OpenReadCore returns null, so
 * subclasses must write the members themselves because the base OpenRead and WriteTo would throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Prism.Web
{
	public class SourceGroupSource : Source
	{
		Sources _sources;

		public SourceGroupSource()
		{
			_sources = new Sources();
		}

		public SourceGroupSource(IEnumerable<Source> sources) : this()
		{
			if (sources != null)
				_sources.AddRange(sources);
		}

		public Sources Sources { get { return _sources; } }

		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);

			Sources.Clear();
			Sources.AddRange(root.Nodes().Select(lmnt => Source.Create(lmnt)));
		}

		protected override System.IO.Stream OpenReadCore()
		{
			return null;
		}

		public override string ToString()
		{
			return string.Join(Environment.NewLine, Sources.Select(s => s.ToString()));
		}
	}
}
