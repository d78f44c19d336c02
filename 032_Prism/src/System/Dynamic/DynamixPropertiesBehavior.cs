/*
 * Stores a dobject's members and single-key indexes in one concurrent dictionary keyed by object,
 * so member x and index ["x"] share an entry. Reads hand on to next when the key is absent. Member
 * writes store without calling next. Index writes store only for a single non-null key.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.Dynamix;

namespace System.Dynamic
{
	/// <summary>
	/// The property bag of a dobject: members and keyed indexes are read from and written to
	/// <see cref="Properties"/>. A member never set reads as null.
	/// </summary>
	public class DynamixPropertiesBehavior : DynamixBehavior
	{
		private readonly ConcurrentDictionary<object, object> _properties = new ConcurrentDictionary<object, object>();

		public ConcurrentDictionary<object, object> Properties
		{
			get { return _properties; }
		}

		public bool IsEmpty
		{
			get { return _properties.IsEmpty; }
		}

		public override object GetMember(Func<object> next, dobject self, string name)
		{
			object value;
			return _properties.TryGetValue(name, out value) ? value : next();
		}

		public override object SetMember(Func<object> next, dobject self, string name, object value)
		{
			// Behaviours after this one in the chain never see member writes, since next is not
			// called.
			_properties[name] = value;
			return value;
		}

		public override object GetIndex(Func<object> next, dobject self, Arguments indexes)
		{
			object value;
			if (indexes.Count == 1 && indexes[0] != null && _properties.TryGetValue(indexes[0], out value))
			{
				return value;
			}
			return next();
		}

		public override object SetIndex(Func<object> next, dobject self, Arguments indexes, object value)
		{
			// Null keys go to next because ConcurrentDictionary rejects them. Keys of more than
			// one index also go to next.
			if (indexes.Count != 1 || indexes[0] == null)
			{
				return next();
			}
			_properties[indexes[0]] = value;
			return value;
		}

		public override IEnumerable<string> GetDynamicMemberNames()
		{
			// Only string keys are listed, so an entry stored under an integer index stays hidden;
			// the ordinal sort does not depend on culture.
			return _properties.Keys.OfType<string>().OrderBy(k => k, StringComparer.Ordinal);
		}
	}
}
