/*
 * Ordered, editable collection of sources whose constructors add the given sources in sequence
 * order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Prism.Web
{
	public class Sources : Collection<Source>
	{
		public Sources() { }

		public Sources(IEnumerable<Source> sources)
		{
			this.AddRange(sources);
		}

		public Sources(params Source[] sources) : this(sources.AsEnumerable()) { }
	}
}
