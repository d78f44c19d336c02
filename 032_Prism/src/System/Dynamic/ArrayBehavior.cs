using System.Collections.Generic;
using Prism.Runtime.Base.Dynamix;

namespace System.Dynamic
{
	/// <summary>
	/// Holds the items of a darray and answers integer indexes and Add on it.
	/// </summary>
	public class ArrayBehavior : List<object>, IBehavior
	{
		public List<object> ItemsCore
		{
			get { return this; }
		}

		public IEnumerable<object> Items
		{
			get { return this; }
		}

		object IBehavior.GetMember(Func<object> next, dobject self, string name)
		{
			return name == "length" ? Count : next();
		}

		object IBehavior.SetMember(Func<object> next, dobject self, string name, object value)
		{
			return next();
		}

		object IBehavior.InvokeMember(Func<object> next, dobject self, string name, Arguments args)
		{
			if (name == "Add" && args.Count == 1)
			{
				Add(args[0]);
				return Count - 1;
			}
			return next();
		}

		object IBehavior.GetIndex(Func<object> next, dobject self, Arguments indexes)
		{
			if (indexes.Count == 1 && indexes[0] is int)
			{
				return this[(int)indexes[0]];
			}
			return next();
		}

		object IBehavior.SetIndex(Func<object> next, dobject self, Arguments indexes, object value)
		{
			if (indexes.Count == 1 && indexes[0] is int)
			{
				this[(int)indexes[0]] = value;
				return value;
			}
			return next();
		}

		IEnumerable<string> IBehavior.GetDynamicMemberNames()
		{
			return new string[0];
		}
	}

	/// <summary>
	/// Assignment to an integer index past the end of a darray grows it (filling with null), as in
	/// JavaScript, before the ArrayBehavior stores the value.
	/// </summary>
	public class ArrayPropAssignmentBehavior : DynamixBehavior
	{
		public override object SetIndex(Func<object> next, dobject self, Arguments indexes, object value)
		{
			darray array = self as darray;
			if (array != null && indexes.Count == 1 && indexes[0] is int)
			{
				int index = (int)indexes[0];
				while (array.Count <= index)
				{
					((IList<object>)array).Add(null);
				}
			}
			return next();
		}
	}

	/// <summary>
	/// Lets a darray make new arrays: <c>a.Array(x, y)</c> returns a new darray of the arguments.
	/// </summary>
	public class ArrayFactoryBehavior : DynamixBehavior
	{
		public override object InvokeMember(Func<object> next, dobject self, string name, Arguments args)
		{
			return name == "Array" ? new darray(args.Values) : next();
		}
	}
}
