/*
 * Carries a proposed caption to a validation callback, which sets Cancel and ErrorMsg to reject
 * it; RenameView reads both back after the call.
 */
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.RenameView
{
	public class BeforeAppliedArgs
	{
		private string _newCaption;
		private string _errorMsg;
		private bool _cancel = false;

		/// <summary>
		/// A null caption is refused through VerifyNotNull.
		/// </summary>
		internal BeforeAppliedArgs(string newCaption)
		{
			PrismNullArgumentException.VerifyNotNull(newCaption, "newCaption");
			_newCaption = newCaption;
		}

		public string NewCaption
		{
			get
			{
				return _newCaption;
			}
		}

		public string ErrorMsg
		{
			get
			{
				return _errorMsg;
			}
			set
			{
				_errorMsg = value;
			}
		}

		public bool Cancel
		{
			get
			{
				return _cancel;
			}
			set
			{
				_cancel = value;
			}
		}

		
	}
}
