/*
 * Runs each dynamic operation through the behaviour list as a chain. Each behaviour gets the
 * operation's arguments plus a next function that runs the rest of the list. A behaviour answers
 * by returning its own value, or defers by calling next. The caller's fallback ends the chain, the
 * order of Add is the order of asking, and Behaviors is itself an IBehavior.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Prism.Runtime.Base.Dynamix
{
	/// <summary>
	/// The ordered behaviours of one dobject. Each operation asks them in the order they were
	/// added; the first that answers wins, and when none does the given fallback answers.
	/// </summary>
	public class Behaviors : IBehavior, IEnumerable<IBehavior>
	{
		private readonly List<IBehavior> _items;

		public Behaviors(IEnumerable<IBehavior> behaviors)
		{
			_items = behaviors == null ? new List<IBehavior>() : new List<IBehavior>(behaviors);
		}

		public void Add(IBehavior behavior)
		{
			_items.Add(behavior);
		}

		/// <summary>
		/// Recursive step: with two behaviours, Chain(0) calls item 0 with next = Chain(1), which
		/// calls item 1 with next = Chain(2), and that returns fallback(). Later behaviours run
		/// only if an earlier one calls next.
		/// </summary>
		private object Chain(int index, Func<object> fallback, Func<IBehavior, Func<object>, object> call)
		{
			if (index >= _items.Count)
			{
				return fallback();
			}
			return call(_items[index], () => Chain(index + 1, fallback, call));
		}

		public object GetMember(Func<object> fallback, dobject self, string name)
		{
			return Chain(0, fallback, (b, next) => b.GetMember(next, self, name));
		}

		public object SetMember(Func<object> fallback, dobject self, string name, object value)
		{
			return Chain(0, fallback, (b, next) => b.SetMember(next, self, name, value));
		}

		public object InvokeMember(Func<object> fallback, dobject self, string name, Arguments args)
		{
			return Chain(0, fallback, (b, next) => b.InvokeMember(next, self, name, args));
		}

		public object GetIndex(Func<object> fallback, dobject self, Arguments indexes)
		{
			return Chain(0, fallback, (b, next) => b.GetIndex(next, self, indexes));
		}

		public object SetIndex(Func<object> fallback, dobject self, Arguments indexes, object value)
		{
			return Chain(0, fallback, (b, next) => b.SetIndex(next, self, indexes, value));
		}

		public IEnumerable<string> GetDynamicMemberNames()
		{
			// Gathers the names of every behaviour, drops duplicates and copies them into a list
			// when called.
			return _items.SelectMany(b => b.GetDynamicMemberNames()).Distinct().ToList();
		}

		public IEnumerator<IBehavior> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
