/*
 * Holds the options used to open the slicer view: a title, a handler run before OK, whether the
 * caption box is shown, and one input, either a wrapper, a slicer or a slicer to edit, plus an
 * optional source widget. Each constructor fills in at most one input, and the properties can
 * change any of them afterwards.
 */
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources.Branding;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;



namespace LanveRel.InformationSharing.Views.SlicerView
{
	/// <summary>
	/// Summary description for SlicerViewArgs.
	/// </summary>
	public class SlicerViewArgs
	{
		/// <summary>
		/// Empty by default, so an unset title is never null.
		/// </summary>
		private string								title				= string.Empty;
		private CancelableSetEventHandler			_beforeOkHandler;
		private IAssignableWrapper					_inputWrapper;
		private IWidget								_sourceWidget;

		/// <summary>
		/// The caption box is shown unless a caller turns it off.
		/// </summary>
		private bool								_showCaptionBox		= true;
        private ISlicer								_inputSlicer		= null;
        private ISlicer								_slicerToEdit		= null;

		public SlicerViewArgs()
		{}
		
		/// <summary>
		/// The wrapper is kept only when its Assignable is an ISlicer; for null or any other
		/// content InputWrapper stays null.
		/// </summary>
		public SlicerViewArgs(IAssignableWrapper inputWrapper)
		{
			if (inputWrapper != null)
			{
				if (inputWrapper.Assignable is ISlicer)
				{
					this._inputWrapper = inputWrapper;
				}
			}
		}
		
		public SlicerViewArgs(ISlicer inputSlicer)
		{
            this._inputSlicer = inputSlicer;
		}
		
		/// <summary>
		/// Chains to the slicer constructor first, then records the widget.
		/// </summary>
		public SlicerViewArgs(IWidget sourceWidget, ISlicer inputSlicer) : this(inputSlicer)
        {
            this._sourceWidget = sourceWidget;
		}
		
		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		} 
		public CancelableSetEventHandler BeforeOkHandler
		{
			get
			{
				return this._beforeOkHandler;
			}
			set
			{
				this._beforeOkHandler = value;
			}
		}
		public bool ShowCaptionBox
		{
			get
			{
				return this._showCaptionBox;
			}
			set
			{
				this._showCaptionBox = value;
			}
		}

		public IWidget SourceWidget
		{
			get
			{
				return this._sourceWidget;
			}
			set
			{
				this._sourceWidget = value;
			}
		}
		
		public IAssignableWrapper InputWrapper
		{
			get
			{
				return this._inputWrapper;
			}
			set
			{
				this._inputWrapper = value;
			}
		}
		
		public ISlicer InputSlicer
		{
			get
			{
				return this._inputSlicer;
			}
			set
			{
				this._inputSlicer = value;
			}
		}
		
		public ISlicer SlicerToEdit
		{
			get
			{
				return this._slicerToEdit;
			}
			set
			{
				this._slicerToEdit = value;
			}
		}
	}
}
