/*
 * Carries the list of synchronization errors, and an optional callback, into
 * SynchResultView.LoadView, which lists the errors and subscribes the callback to its BeforeCancel
 * event.
 */
using System.Collections.Generic;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.InformationSourceManager.Controls
{
	public class SynchResultArgs
	{
		private IList<SyncError> _errors;
		private CancelableEventHandler _beforeCancelCallback;
		
		public SynchResultArgs(IList<SyncError> errors)
		{
			// Errors must not be null, but may be empty; the view decides what an empty list
			// means.
			PrismNullArgumentException.VerifyNotNull(errors, "errors");
			this._errors = errors;
			
		}
		public SynchResultArgs(IList<SyncError> errors, CancelableEventHandler beforeCancelCallback) : this (errors)
		{
			_beforeCancelCallback = beforeCancelCallback;
		}

		public IList<SyncError> Errors
		{
			get
			{
				return this._errors;
			}
		}
		public CancelableEventHandler BeforeCancelCallback
		{
			get
			{
				return this._beforeCancelCallback;
			}
		}
	}
}
