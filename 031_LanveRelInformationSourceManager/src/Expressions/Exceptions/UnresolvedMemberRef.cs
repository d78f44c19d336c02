using System;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using ExceptionMessage = LanveRel.InformationSourceManager.Resources.Localized.ExceptionMessage;

namespace LanveRel.InformationSourceManager.Expressions.Exceptions
{
	/// <summary>
	///  represents an exception indicating a requested data source member could not be found 
	/// </summary>
	public class UnresolvedMemberRef : Exception
	{
		/// <summary>
		/// required for serialization
		/// </summary>
		public UnresolvedMemberRef() : base(string.Format(ExceptionMessage.UnresolvedMemberRef))
		{
		}

		/// <summary>
		/// Throws NullReferenceException rather than this exception when memberRef is null, since
		/// Name is read while building the message.
		/// </summary>
		public UnresolvedMemberRef(MemberRef memberRef) : base(string.Format(ExceptionMessage.UnresolvedMemberRef_withName, memberRef.Name))
		{
		}
	}
}
