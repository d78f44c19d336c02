using System.Collections.Generic;
using Prism.Runtime.Base.Dynamix;

namespace System.Dynamic
{
	/// <summary>
	/// Behaviour of newd: calling any method <c>name(args)</c> makes a new dobject of that class
	/// name with a property bag, filled from the arguments (dobjects, dictionaries, or the public
	/// properties of any other object, e.g. an anonymous one).
	/// </summary>
	public class ObjectFactoryBehavior : DynamixBehavior
	{
		public override object InvokeMember(Func<object> next, dobject self, string name, Arguments args)
		{
			dobject result = new dobject(name, new IBehavior[] { new DynamixPropertiesBehavior() });
			foreach (object arg in args.Values)
			{
				if (arg == null)
				{
					continue;
				}

				dobject d = arg as dobject;
				if (d != null)
				{
					if (d._Properties != null)
					{
						foreach (KeyValuePair<object, object> kv in d._Properties.Properties)
						{
							result._Properties.Properties[kv.Key] = kv.Value;
						}
					}
					continue;
				}

				IEnumerable<KeyValuePair<string, object>> pairs = arg as IEnumerable<KeyValuePair<string, object>> ?? new obj(arg);
				foreach (KeyValuePair<string, object> kv in pairs)
				{
					result._Properties.Properties[kv.Key] = kv.Value;
				}
			}
			return result;
		}
	}
}
