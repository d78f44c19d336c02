using Prism.Runtime.Base.Dynamix;

namespace System.Dynamic
{
	/// <summary>
	/// Behaviour of Nothing: every member, call and index yields Nothing again, writes are
	/// dropped, and its text is empty.
	/// </summary>
	public class VoidBehavior : DynamixBehavior
	{
		public override object GetMember(Func<object> next, dobject self, string name)
		{
			return Nothing.Instance;
		}

		public override object SetMember(Func<object> next, dobject self, string name, object value)
		{
			return value;
		}

		public override object InvokeMember(Func<object> next, dobject self, string name, Arguments args)
		{
			return name == "ToString" ? string.Empty : Nothing.Instance;
		}

		public override object GetIndex(Func<object> next, dobject self, Arguments indexes)
		{
			return Nothing.Instance;
		}

		public override object SetIndex(Func<object> next, dobject self, Arguments indexes, object value)
		{
			return value;
		}
	}
}
