using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;

namespace LanveRel.InformationSharing.Views.RenameView
{
    /// <summary>Arguments of the rename view.</summary>
    public class RenameViewArgs
    {
        /// <summary>
        /// Holds the data a RenameView needs: captions, title and an optional check that runs
        /// before a new name is applied.
        /// </summary>
        private string _currCaption;
        private string _renameCaption;
        private string _viewTitle;
        /// <summary>
        /// Null means no check runs before the new name is applied.
        /// </summary>
        private BeforeAppliedHandler _beforeAppliedCallback;

        /// <summary>Constructor</summary>
        public RenameViewArgs(string currCaption, string renameCaption, string viewTitle, BeforeAppliedHandler beforeAppliedCallback)
        {
            // Current caption may be null; the prompt text and title may not.
            PrismNullArgumentException.VerifyNotNull(renameCaption, "renameCaption");
            PrismNullArgumentException.VerifyNotNull(viewTitle, "viewTitle");

            _currCaption = currCaption;
            _viewTitle = viewTitle;
            _renameCaption = renameCaption;
            _beforeAppliedCallback = beforeAppliedCallback;
        }

        /// <summary>Gets a value indicating whether this instance is validating on text change.</summary>
        /// <value><c>true</c> if this instance is validating on text change; otherwise, <c>false</c>.</value>
        public bool IsValidatingOnTextChange { get; set; }

        /// <summary>Gets or sets the before applied callback.</summary>
        /// <value>The before applied callback.</value>
        public BeforeAppliedHandler BeforeAppliedCallback
        {
            get { return _beforeAppliedCallback; }
            // Derived types swap in their own check, which a constructor argument cannot supply
            // when the check is an instance method.
            protected set { _beforeAppliedCallback = value; }
        }

        /// <summary>Gets the current caption.</summary>
        /// <value>The current caption.</value>
        public string CurrentCaption
        {
            get { return _currCaption; }
        }

        /// <summary>Gets the rename caption.</summary>
        /// <value>The rename caption.</value>
        public string RenameCaption
        {
            get { return _renameCaption; }
        }

        /// <summary>Gets the view title.</summary>
        /// <value>The view title.</value>
        public string ViewTitle
        {
            get { return _viewTitle; }
        }
    }
}
