/*
 * Editor view for one condition. Its ViewModel property follows the DataContext. Each time the
 * view model changes, the command handlers are moved from the old view model to the new one.
 * Running the edit command, including by clicking the preview, opens a modal window over the
 * grouped properties of the explicit format that the command returns. The remove command can first
 * ask for confirmation and is cancelled unless the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Applications.Desktop.Common.Resources;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.Windows.Messaging;
using Localized = Prism.Applications.Desktop.Common.Resources.Localized;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.Conditional
{
    /// <summary>
    /// Interaction logic for ConditionEditorView.xaml
    /// </summary>
    public partial class ConditionEditorView : UserControl
    {
        private const string ObjectID = "ConditionEditorView";

        public ConditionEditorView()
        {
            InitializeComponent();
        }

        public ConditionVM ViewModel
        {
            get { return (ConditionVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ConditionVM), typeof(ConditionEditorView), new PropertyMetadata(null, ViewModel_Changed));

        private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as ConditionEditorView;
            // Handlers are detached from the old view model first, so a replaced view model no
            // longer calls back into this view.
            view.Unregister(e.OldValue as ConditionVM);
            view.Register(e.NewValue as ConditionVM);
        }

        private void Register(ConditionVM vm)
        {
            if (vm == null)
                return;

            vm.EditCommand.Executed += EditCommand_Executed;
            vm.RemoveCommand.BeforeExecution += RemoveCommand_BeforeExecution;
        }

        private void Unregister(ConditionVM vm)
        {
            if (vm == null)
                return;

            vm.EditCommand.Executed -= EditCommand_Executed;
            vm.RemoveCommand.BeforeExecution -= RemoveCommand_BeforeExecution;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == FrameworkElement.DataContextProperty)
            {
                // Any DataContext that is not a ConditionVM sets ViewModel to null, which only
                // detaches the handlers.
                ViewModel = this.DataContext as ConditionVM;
            }
        }

        private void VisualFormatPreviewElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel.EditCommand.Execute(null);
        }

        private void EditCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
        {
            // Only an ExplicitFormatVM result opens the editor. Any other result, or no result, is
            // ignored.
            var ep = args.CommandResult as ExplicitFormatVM;
            if (ep == null)
                return;

            var win = new PropertyStyleGroupsWindow();
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.ShowInTaskbar = false;

            // Precondition: the window hosting this view must be a WindowBase, or the cast throws.
            Dravovex.Windows.WindowBase owner = (Dravovex.Windows.WindowBase)Window.GetWindow(this);
            var handle = owner.OwnerHandle;
            // A native owner handle is attached only when one exists, so the dialog stays above
            // that window.
            if (handle != IntPtr.Zero)
                win.SetOwner(handle);

            win.DataContext = ep.GroupedPropertiesViewModel;

            // The owner's position is saved here and restored after ShowDialog returns, because
            // ShowDialog blocks until the dialog closes.
            var top = owner.Top;
            owner.Top = -32000; //it is a trick to show the window outside the screen so you could not see the move...
            win.ShowDialog();
            owner.Top = top;
        }

        private void RemoveCommand_BeforeExecution(GenericCommand command, GenericCommandBeforeExecutionArgs args)
        {
            // When prompting is switched off, args is left untouched and the removal goes ahead.
            if (!Settings__DataFormatting.Instance.IsPromptingConditionRemoval)
                return;

            var buttonYes = ButtonsWrapper.DefaultButtons.ButtonYes;
            var buttonNo = ButtonsWrapper.DefaultButtons.ButtonNo;
            var mboxArgs = new MessageCustomBoxArgs(Localized.DataFormatting.ConfirmRemoval_title,
                   string.Format(Localized.DataFormatting.ConfirmRemoval_body_condition),
                   new ButtonsWrapper(new List<ButtonWrapper> { buttonYes, buttonNo }),
                   new MessageCustomBoxArgs.DontShowMeAgainHandler(false));
            var mbox = new MessageCustomBox(mboxArgs);
            Dravovex.Windows.WindowBase owner = (Dravovex.Windows.WindowBase)Window.GetWindow(this);
            mbox.Owner = owner;

            mbox.ShowDialog();
            // Any result other than Yes, including closing the box, cancels the removal.
            if (mboxArgs.ResultButton == buttonYes)
            {
                // The "don't show again" choice is stored only on Yes. Ticking it and answering No
                // keeps the prompt switched on.
                Settings__DataFormatting.Instance.IsPromptingConditionRemoval = !mbox.IsDontShowMeAgain;
                args.ForceCancel = false;
            }
            else
                args.ForceCancel = true;
        }
    }
}
