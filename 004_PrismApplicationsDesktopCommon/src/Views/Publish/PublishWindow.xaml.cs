/*
 * Code-behind for a publish window bound to a PublishManagerVM, which is set directly or copied
 * from DataContext in OnPropertyChanged. Each time the view model changes, the upload hooks move
 * from the old manager to the new one. The synchronous and asynchronous upload commands then ask
 * the user before any dashboard is overwritten. The exit command closes the window with a true
 * dialog result. On closing, the servers view model is serialized, and the remaining handlers
 * bulk-edit dashboard flags, resize a column and flag the new-folder path text box as invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.ViewModels.Publish;
using Prism.Applications.Desktop.Common.Models.Publish;
using Prism.Dravovex.Windows.Messaging;
using Prism.Service.Migration;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Applications.Desktop.Common.Resources.Validators;

namespace Prism.Applications.Desktop.Common.Views.Publish
{
	public partial class PublishWindow : Dravovex.Windows.WindowBase
	{
		#region Members

		/// <summary>
		/// Set only in the completion callback passed to ThreadTools.Run, so TryLoadIISExpress
		/// returns early once an IIS Express start has completed.
		/// </summary>
		bool _isLoadedIIS = false;

		#endregion

		#region Dependencies

		/// <summary>
		/// ViewModel_Changed runs on every change, including the one made when DataContext is
		/// copied in OnPropertyChanged.
		/// </summary>
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(PublishManagerVM), typeof(PublishWindow), new PropertyMetadata(null, ViewModel_Changed));

		#endregion

		#region Construction

		public PublishWindow()
		{
			TryLoadIISExpress();
			this.InitializeComponent();
		}

        /// <summary>
        /// Moves this window's handlers from the old manager to the new one and makes sure the new
        /// manager has a servers view model.
        /// </summary>
        static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PublishManagerVM NewManager = e.NewValue as PublishManagerVM;
            PublishManagerVM OldManager = e.OldValue as PublishManagerVM;

            if (NewManager != null)
            {
                NewManager.ExitCommand.Executed += (d as PublishWindow).ExitCommand_Executed;

                // A manager without servers reuses the old manager's servers view model, so server
                // state survives a swap; otherwise a new one is built for the new manager.
                if (NewManager.ServersViewModel == null)  
                {
                    if (OldManager != null)
                        if (OldManager.ServersViewModel != null)
                            NewManager.ServersViewModel = OldManager.ServersViewModel;
                        else
                            NewManager.ServersViewModel = new PublishServersVM(NewManager);
                    else
                        NewManager.ServersViewModel = new PublishServersVM(NewManager);
                }
            }
            // Detaching here stops a replaced manager from raising the override prompt in this
            // window.
            if (OldManager != null)
            {
                OldManager.UploadCommand.BeforeExecution -= (d as PublishWindow).UploadCommand_BeforeExecution;
                OldManager.UploadCommandAsync.BeforeExecution -= (d as PublishWindow).UploadCommand_BeforeExecution;
            }
            
            if (NewManager != null)
            {
                // Both upload paths share one prompt handler, so either can be cancelled the same
                // way.
                NewManager.UploadCommand.BeforeExecution += (d as PublishWindow).UploadCommand_BeforeExecution;
                NewManager.UploadCommandAsync.BeforeExecution += (d as PublishWindow).UploadCommand_BeforeExecution;
            }
        }

        public PublishManagerVM ViewModel
        {
            get { return (PublishManagerVM)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        void TryLoadIISExpress()
        {
            if (_isLoadedIIS)
                return;

            ThreadTools.Run("PublishWindow.LoadIIS", () => IISTools.TryStartIISExpress(true),
            () => { _isLoadedIIS = true; });
        }

        /// <summary>
        /// Does nothing when the view model, the dashboards view model or its model list is
        /// missing; otherwise sets the publish flag on each dashboard.
        /// </summary>
        void SetUploadModeForAll(bool isChecked)
        {
            if (ViewModel == null)
                return;
            if (ViewModel.DashboardsViewModel == null)
                return;
            if (ViewModel.DashboardsViewModel.Model == null)
                return;

            ViewModel.DashboardsViewModel.Model.ForEach(m => m.IsPublishRequested = isChecked);
        }

        void SetConflictModeAll(PublishDashboard.ConflictModes conflictMode)
        {
            if (ViewModel == null)
                return;
            if (ViewModel.DashboardsViewModel == null)
                return;
            if (ViewModel.DashboardsViewModel.Model == null)
                return;

            ViewModel.DashboardsViewModel.Model.ForEach(m => m.ConflictMode = conflictMode);
        }

        /// <summary>
        /// Builds one of three layouts: one title gives the single message, 2 to 10 titles are put
        /// inside the multiple message, and more than 10 use a header, a separate list block and a
        /// footer (12 titles give header, 12 lines, footer).
        /// </summary>
        bool PromptToOverride(IEnumerable<string> dashboards)
        {
            StringBuilder sb = new StringBuilder();
            // Each line is "- " plus the trimmed title; the single-title message uses the title as
            // given.
            dashboards.ToList().ForEach(d => { sb.AppendFormat("- {0}", d.Trim()); sb.AppendLine(); });

            bool isSingle = dashboards.Count() == 1;

            string prompt_content = null, prompt_multiple_content = null, prompt_multiple_post_content = null;

            if (isSingle)
                prompt_content = string.Format(Common.Resources.Localized.Publish.prompt_confirmOverride_single, dashboards.First());
            else if (dashboards.Count() > 10)
            {
                prompt_content = string.Format(Common.Resources.Localized.Publish.prompt_confirmOverride_multiple_header, string.Empty);
                prompt_multiple_content = sb.ToString(); prompt_multiple_post_content = Common.Resources.Localized.Publish.prompt_confirmOverride_multiple_footer;
            }
            else
                prompt_content = string.Format(Common.Resources.Localized.Publish.prompt_confirmOverride_multiple, sb.ToString());

            MessageCustomBoxArgs boxArgs = new MessageCustomBoxArgs(Common.Resources.Localized.Publish.prompt_confirmOverride_title,
                prompt_content,
                prompt_multiple_content, prompt_multiple_post_content,
                ButtonsWrapper.DefaultButtons.YesNo
                );

            // ShowDialog blocks until the box closes, and only then is ResultButton read.
            new Dravovex.Windows.Messaging.MessageCustomBox(boxArgs) { Owner = this }.ShowDialog();

            // True only when the clicked button's caption matches the Yes caption; closing the box
            // without a button gives false.
            return boxArgs.ResultButton != null && boxArgs.ResultButton.Caption == ButtonsWrapper.DefaultButtons.ButtonYes.Caption;
        }

		#endregion

		#region Workflow

        /// <summary>
        /// With no dashboards to overwrite, the upload goes ahead without a prompt; otherwise any
        /// answer but Yes cancels it. Assumes ViewModel and its DashboardsViewModel are set.
        /// </summary>
        void UploadCommand_BeforeExecution(GenericCommand command, GenericCommandBeforeExecutionArgs args)
        {
            IEnumerable<PublishDashboard> overrides = ViewModel.DashboardsViewModel.GetPublishOverridenDashboards();

            if (overrides.Count() == 0)
                return;

            args.ForceCancel = !PromptToOverride(overrides.Select(d => d.Title));
        }

        void ExitCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
        {
            // Set before Close so a caller of ShowDialog sees true.
            DialogResult = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Serializes even if a Closing handler set e.Cancel, since the check does not read it.
            if (ViewModel != null && ViewModel.ServersViewModel != null)
                ViewModel.ServersViewModel.Serialize();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                // A DataContext that is not a PublishManagerVM makes ViewModel null, which
                // detaches the upload hooks from the previous manager.
                ViewModel = DataContext as PublishManagerVM;
            }
        }

		#endregion

        #region View

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// -1 means unset; otherwise it is the list width at which colSheet was clamped to its 120
        /// minimum.
        /// </summary>
        double _columnWakeMeValue = -1;
        /// <summary>
        /// colSheet absorbs each change in list width and never drops below 120. Example: at 130
        /// wide, shrinking the list 500 to 480 gives 110, so the column is clamped to 120 and 480
        /// is remembered. Growing back to 490 passes that mark, so the column becomes 120 + 10 =
        /// 130 and the mark resets.
        /// </summary>
        void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double oldWidth = e.PreviousSize.Width;
            double newWidth = e.NewSize.Width;

            // Skips the first layout, where a previous width of 0 would count the whole width as
            // growth.
            if (oldWidth == 0)
                return;

            double delta = newWidth - oldWidth;
            if (_columnWakeMeValue != -1 && _columnWakeMeValue <= newWidth)
            {
                delta = newWidth - _columnWakeMeValue; _columnWakeMeValue = -1;
                this.colSheet.Width = 120 + delta;
            }
            else if (this.colSheet.Width + delta < 120)
            {
                if (_columnWakeMeValue == -1)
                    _columnWakeMeValue = newWidth;
                this.colSheet.Width = 120;
            }
            else
                this.colSheet.Width = this.colSheet.Width + delta;
        }

        /// <summary>
        /// Clears the previous error, then marks the text invalid if it is empty or exactly matches
        /// an existing folder path (ordinal, case-sensitive). Assumes FoldersViewModel is set on
        /// the server view model.
        /// </summary>
        private void textModeNew_TextChanged(object sender, TextChangedEventArgs e)
        {
            Dravovex.Controls.TextBoxExt textBox = sender as Dravovex.Controls.TextBoxExt;
            Validation.ClearInvalid(textBox.GetBindingExpression(TextBox.TextProperty));

            var server = textBox.Text;

            PublishServerVM vm = textBox.DataContext as PublishServerVM;
            if (vm == null) return;

            if (string.IsNullOrEmpty(server))
            {
                var validationError = new ValidationError(new NonEmptyStringValidator(), textBox.GetBindingExpression(TextBox.TextProperty));
                validationError.ErrorContent = "Path cannot be empty";
                Validation.MarkInvalid(textBox.GetBindingExpression(TextBox.TextProperty), validationError);

                return;
            }
            else if (vm.FoldersViewModel.Model.Any(m => m.Path.Equals(server)))
            {
                var validationError = new ValidationError(new NonEmptyStringValidator(), textBox.GetBindingExpression(TextBox.TextProperty));
                validationError.ErrorContent = "Name already taken";
                Validation.MarkInvalid(textBox.GetBindingExpression(TextBox.TextProperty), validationError);
            }
        }

        private void CheckAll_Click(object sender, RoutedEventArgs e)
        {
            this.SetUploadModeForAll(true);
        }

        private void UncheckAll_Click(object sender, RoutedEventArgs e)
        {
            this.SetUploadModeForAll(false);
        }

        private void IgnoreAll_Click(object sender, RoutedEventArgs e)
        {
            this.SetConflictModeAll(PublishDashboard.ConflictModes.Ignore);
        }

        private void MergeAll_Click(object sender, RoutedEventArgs e)
        {
            this.SetConflictModeAll(PublishDashboard.ConflictModes.Merge);
        }

        private void OverrideAll_Click(object sender, RoutedEventArgs e)
        {
            this.SetConflictModeAll(PublishDashboard.ConflictModes.Override);
        }

        private void radioModeNew_Checked(object sender, RoutedEventArgs e)
        {
            // Pushes the text into the source only while no error is flagged, so an invalid path
            // is not written to the view model.
            if (Validation.GetHasError(this.textModeNew)) return;

            var bindingExpression = this.textModeNew.GetBindingExpression(TextBox.TextProperty);
            if (bindingExpression != null) bindingExpression.UpdateSource();
        }
        private void radioModeNew_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clears the error so leaving new-folder mode does not keep a stale mark.
            Validation.ClearInvalid(this.textModeNew.GetBindingExpression(TextBox.TextProperty));
        }

		#endregion
    }
}
