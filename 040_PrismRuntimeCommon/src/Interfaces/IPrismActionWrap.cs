/*
 * Internal record of one action: its time, action id, session, user and text value.
 */
using System;
namespace Prism.Runtime.Common.Interfaces
{
	using DateTime = System.DateTime;
	internal interface IPrismActionWrap
	{
		/// <summary>
		/// Typed through the alias, since a bare DateTime here resolves to the
		/// Prism.Runtime.Common.DateTime namespace.
		/// </summary>
		DateTime ActionTime
		{
			get;
			set;
		}

		int ActionId
		{
			get;
			set;
		}

		long SessionId
		{
			get;
			set;
		}

		string UserId
		{
			get;
			set;
		}

		string ActionValue
		{
			get;
			set;
		}
	}
}
