using Prism.Runtime.Common.Collections;

namespace Prism.Runtime.Common.Controls.Wizard
{
    /// <summary>
    /// A page of a <see cref="WizardBase"/>: a Control that tells which buttons show and which
    /// pages come before and after it.
    /// </summary>
    public interface IWizardView : IDictionaryElement
    {
        string HeaderText { get; }
        string SubHeaderText { get; }
        bool ShowNext { get; }
        bool ShowBack { get; }
        bool ShowCancel { get; }
        bool ShowFinish { get; }
        bool AllowNext { get; }
        bool AllowBack { get; }
        object NextViewKey { get; }
        object PreviousViewKey { get; }
        /// <summary>Called before the view is activated; false keeps the current view.</summary>
        bool BeforeMoveTo();
        /// <summary>Called before the wizard leaves the view.</summary>
        void BeforeMoveFrom();
    }

    /// <summary>How a wizard was closed.</summary>
    public enum WizardResult
    {
        Canceled,
        Finished
    }

    public delegate void WizardResultHandler(object sender, WizardResultArgs e);
}
