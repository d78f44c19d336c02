using System.Collections.Generic;
using Prism.Runtime.Base.Dynamix;

namespace System.Dynamic
{
	/// <summary>
	/// One link of the behaviour chain of a dobject. Each operation either answers or hands on to
	/// <c>next</c>, which asks the following behaviour (and at the end the default answer).
	/// </summary>
	public interface IBehavior
	{
		object GetMember(Func<object> next, dobject self, string name);

		object SetMember(Func<object> next, dobject self, string name, object value);

		object InvokeMember(Func<object> next, dobject self, string name, Arguments args);

		object GetIndex(Func<object> next, dobject self, Arguments indexes);

		object SetIndex(Func<object> next, dobject self, Arguments indexes, object value);

		IEnumerable<string> GetDynamicMemberNames();
	}

	/// <summary>
	/// Behaviour that hands every operation on; concrete behaviours override what they answer.
	/// </summary>
	public abstract class DynamixBehavior : IBehavior
	{
		public virtual object GetMember(Func<object> next, dobject self, string name)
		{
			return next();
		}

		public virtual object SetMember(Func<object> next, dobject self, string name, object value)
		{
			return next();
		}

		public virtual object InvokeMember(Func<object> next, dobject self, string name, Arguments args)
		{
			return next();
		}

		public virtual object GetIndex(Func<object> next, dobject self, Arguments indexes)
		{
			return next();
		}

		public virtual object SetIndex(Func<object> next, dobject self, Arguments indexes, object value)
		{
			return next();
		}

		public virtual IEnumerable<string> GetDynamicMemberNames()
		{
			return new string[0];
		}
	}
}
