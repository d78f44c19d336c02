/*
 * Binds DLR operations on a dobject. Each member bind first checks whether the runtime type has a
 * public instance property, field or method of that name, and if so leaves it to the standard
 * binding. Otherwise it emits a call to one of the static *Core methods, which fetch the object's
 * behaviour chain through IBehaviorHost and run it. For writes and calls, the binder's own
 * fallback is passed in as a deferred Func<object> that ends the chain.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Prism.Runtime.Base.Dynamix
{
	/// <summary>
	/// DLR binding of a dobject. Public CLR members of the object's type bind as usual; every other
	/// member, call or index goes to the object's behaviours. A member or index nobody answers
	/// reads as null; a write or call nobody answers fails as the language binder would.
	/// </summary>
	public class DynamixMetaObject : DynamicMetaObject
	{
		public DynamixMetaObject(dobject value, Expression expression)
			: base(expression, BindingRestrictions.Empty, value)
		{
		}

		private IBehavior Behavior
		{
			get { return ((IBehaviorHost)Value).Behavior; }
		}

		/// <summary>
		/// A method of that name counts as well, so setting a name that matches a public method
		/// also goes to the standard binding. Case sensitivity follows the binder's IgnoreCase.
		/// </summary>
		private bool HasClrMember(string name, bool ignoreCase)
		{
			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | (ignoreCase ? BindingFlags.IgnoreCase : 0);
			return LimitType.GetMember(name, MemberTypes.Property | MemberTypes.Field | MemberTypes.Method, flags).Length > 0;
		}

		/// <summary>
		/// Every rule is tied to the runtime type because the CLR-member check depends on it, so an
		/// object of another type rebinds.
		/// </summary>
		private BindingRestrictions TypeRestriction
		{
			get { return BindingRestrictions.GetTypeRestriction(Expression, LimitType); }
		}

		private Expression Self
		{
			get { return Expression.Convert(Expression, typeof(dobject)); }
		}

		/// <summary>
		/// Wraps the binder's fallback as a lambda that is built now but run only if the chain
		/// reaches its end. A void fallback yields null so the lambda fits Func&lt;object&gt;.
		/// </summary>
		private static Expression Thunk(DynamicMetaObject fallback)
		{
			Expression body = fallback.Expression.Type == typeof(void)
				? (Expression)Expression.Block(fallback.Expression, Expression.Constant(null))
				: Expression.Convert(fallback.Expression, typeof(object));
			return Expression.Lambda<Func<object>>(body);
		}

		private static Expression Values(DynamicMetaObject[] args)
		{
			return Expression.NewArrayInit(typeof(object), args.Select(a => Expression.Convert(a.Expression, typeof(object))));
		}

		/// <summary>
		/// Finds the target by name among this class's non-public statics, so the strings passed in
		/// must match the *Core method names below. The fallback's restrictions are merged with the
		/// type restriction.
		/// </summary>
		private DynamicMetaObject Call(string method, BindingRestrictions restrictions, params Expression[] args)
		{
			MethodInfo mi = typeof(DynamixMetaObject).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static);
			return new DynamicMetaObject(Expression.Call(mi, args), TypeRestriction.Merge(restrictions));
		}

		public override DynamicMetaObject BindGetMember(GetMemberBinder binder)
		{
			if (HasClrMember(binder.Name, binder.IgnoreCase))
			{
				return base.BindGetMember(binder);
			}
			return Call("GetMemberCore", BindingRestrictions.Empty, Self, Expression.Constant(binder.Name));
		}

		public override DynamicMetaObject BindSetMember(SetMemberBinder binder, DynamicMetaObject value)
		{
			if (HasClrMember(binder.Name, binder.IgnoreCase))
			{
				return base.BindSetMember(binder, value);
			}
			// The fallback is bound even when a behaviour will answer, so its restrictions always
			// join the rule.
			DynamicMetaObject fallback = binder.FallbackSetMember(this, value);
			return Call("SetMemberCore", fallback.Restrictions, Self, Expression.Constant(binder.Name), Expression.Convert(value.Expression, typeof(object)), Thunk(fallback));
		}

		public override DynamicMetaObject BindInvokeMember(InvokeMemberBinder binder, DynamicMetaObject[] args)
		{
			if (HasClrMember(binder.Name, binder.IgnoreCase))
			{
				return base.BindInvokeMember(binder, args);
			}
			DynamicMetaObject fallback = binder.FallbackInvokeMember(this, args);
			return Call("InvokeMemberCore", fallback.Restrictions, Self, Expression.Constant(binder.Name), Values(args), Thunk(fallback));
		}

		/// <summary>
		/// Indexes skip the CLR check: they always go to the behaviours, even on a type with an
		/// indexer.
		/// </summary>
		public override DynamicMetaObject BindGetIndex(GetIndexBinder binder, DynamicMetaObject[] indexes)
		{
			return Call("GetIndexCore", BindingRestrictions.Empty, Self, Values(indexes));
		}

		public override DynamicMetaObject BindSetIndex(SetIndexBinder binder, DynamicMetaObject[] indexes, DynamicMetaObject value)
		{
			DynamicMetaObject fallback = binder.FallbackSetIndex(this, indexes, value);
			return Call("SetIndexCore", fallback.Restrictions, Self, Values(indexes), Expression.Convert(value.Expression, typeof(object)), Thunk(fallback));
		}

		public override IEnumerable<string> GetDynamicMemberNames()
		{
			return Behavior.GetDynamicMemberNames();
		}

		private static IBehavior Of(dobject self)
		{
			return ((IBehaviorHost)self).Behavior;
		}

		/// <summary>
		/// The behaviour is read from self at every call, not at bind time, so behaviours added
		/// after a rule is cached still take part.
		/// </summary>
		private static object GetMemberCore(dobject self, string name)
		{
			return Of(self).GetMember(() => null, self, name);
		}

		private static object SetMemberCore(dobject self, string name, object value, Func<object> fallback)
		{
			return Of(self).SetMember(fallback, self, name, value);
		}

		private static object InvokeMemberCore(dobject self, string name, object[] args, Func<object> fallback)
		{
			return Of(self).InvokeMember(fallback, self, name, new Arguments(args));
		}

		private static object GetIndexCore(dobject self, object[] indexes)
		{
			return Of(self).GetIndex(() => null, self, new Arguments(indexes));
		}

		private static object SetIndexCore(dobject self, object[] indexes, object value, Func<object> fallback)
		{
			return Of(self).SetIndex(fallback, self, new Arguments(indexes), value);
		}
	}
}
