/*
 * Internal record of one session: start and end times, id, IP and user.
 */
using System;
namespace Prism.Runtime.Common.Interfaces
{
	using DateTime = System.DateTime;
	internal interface IPrismSessionWrap
	{
		/// <summary>
		/// The alias is needed because a bare DateTime names the Prism.Runtime.Common.DateTime
		/// namespace.
		/// </summary>
		DateTime StartTime
		{
			get;
			set;
		}

		DateTime EndTime
		{
			get;
			set;
		}

		long SessionId
		{
			get;
			set;
		}

		string IP
		{
			get;
			set;
		}

		string UserId
		{
			get;
			set;
		}
	}
}
