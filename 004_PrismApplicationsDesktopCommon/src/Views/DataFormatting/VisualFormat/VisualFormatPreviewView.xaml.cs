/*
 * Preview tile for a single visual format. It drives editing and removal through the view model's
 * commands. The flow runs from DataContext to ViewModel. The change callback moves the EditCommand
 * and RemoveCommand handlers from the old view model to the new one. It also arms a one-time
 * Loaded handler that opens the editor right away when the view model carries the Editable
 * instruction. Editing shows a modal StyleEditorWindow, and may remove a newly created format that
 * was not confirmed. Removal can be preceded by a yes/no confirmation, depending on a persisted
 * setting.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Prism.Applications.Desktop.Common.Resources.Localized;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat
{
   [TemplatePart(Name = "PART_InputBox", Type = typeof(TextBox))]
   public partial class VisualFormatPreviewView
   {
      const string ObjectID = "VisualFormatPreviewView";

      public static readonly DependencyProperty ViewModelProperty =
         DependencyProperty.Register("ViewModel", typeof(VisualFormatVM), typeof(VisualFormatPreviewView),
         new PropertyMetadata(null,
            new PropertyChangedCallback(ViewModel_Changed)));

      /// <summary>
      /// Holds the PART_InputBox template child fetched in OnApplyTemplate. The explicit cast
      /// throws if a part with that name has another type.
      /// </summary>
      TextBox _inputBox;

      public VisualFormatPreviewView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Handlers are taken off the old view model before being put on the new one, so a replaced
      /// view model no longer opens dialogs for this view.
      /// </summary>
      private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var owner = d as VisualFormatPreviewView;

         owner.Unregister(e.OldValue as VisualFormatVM);
         owner.Register(e.NewValue as VisualFormatVM);

         // Subscribes on every ViewModel change. The handler removes itself on its first run, so
         // it fires once per subscription.
         owner.Loaded += owner.VisualFormatPreviewView_Loaded;
      }

      public VisualFormatVM ViewModel
      {
         get { return (VisualFormatVM)GetValue(ViewModelProperty); }
         set { SetValue(ViewModelProperty, value); }
      }

      /// <summary>
      /// Null view models are skipped in Register and Unregister, which covers the first assignment
      /// and clearing the DataContext.
      /// </summary>
      private void Register(VisualFormatVM vm)
      {
         if (vm == null)
            return;

         vm.EditCommand.Executed += EditCommand_Executed;
         vm.RemoveCommand.BeforeExecution += RemoveCommand_BeforeExecution;
      }

      private void Unregister(VisualFormatVM vm)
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
            ViewModel = e.NewValue as VisualFormatVM;
      }

      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();
         _inputBox = (TextBox)GetTemplateChild("PART_InputBox");
      }

      /// <summary>
      /// Runs at Loaded and unhooks itself first. If the view model has the Editable instruction,
      /// that instruction is cleared before EditCommand runs, so a later reload does not reopen the
      /// editor.
      /// </summary>
      void VisualFormatPreviewView_Loaded(object sender, RoutedEventArgs e)
      {
         Loaded -= VisualFormatPreviewView_Loaded;

         if (ViewModel != null && ViewModel.IsInstructed(VisualFormatVM.InstanceInstructions.Editable))
         {
            ViewModel.ResetInstructions(VisualFormatVM.InstanceInstructions.Editable);
            ViewModel.EditCommand.Execute();
         }
      }

      /// <summary>
      /// Opens the style editor when EditCommand produces a VisualFormatCollectionVM. Any other
      /// command result is ignored.
      /// </summary>
      private void EditCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
      {
         VisualFormatCollectionVM vm = args.CommandResult as VisualFormatCollectionVM;
         if (vm == null)
            return;

         StyleEditorWindow styleEditorWindow = new StyleEditorWindow();
         styleEditorWindow.ShowInTaskbar = false;
         styleEditorWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

         // The hosting window is cast to WindowBase. Its OwnerHandle is passed to the dialog only
         // when it is non-zero.
         WindowBase mainWindow = (WindowBase)Window.GetWindow(this);
         var ownerHandle = mainWindow.OwnerHandle;
         if (ownerHandle != System.IntPtr.Zero)
            styleEditorWindow.SetOwner(ownerHandle);

         styleEditorWindow.DataContext = vm;

         // Saves the host window's Top, sets it to -32000 while the modal dialog is open, and
         // restores it after ShowDialog returns.
         double mainWindowTop = mainWindow.Top;
         mainWindow.Top = -32000;

         styleEditorWindow.ShowDialog();

         bool? dialogResult = styleEditorWindow.DialogResult;
         // A null DialogResult, meaning the window closed without setting one, always removes the
         // format from its parent model. False removes it only when ViewModel.IsNewly is set.
         // Examples: null removes; false with IsNewly removes; false without IsNewly keeps; true
         // keeps.
         if (!dialogResult.HasValue || (!styleEditorWindow.DialogResult.Value && ViewModel.IsNewly))
            ViewModel.ParentViewModel.Model.Remove(ViewModel.Model);

         mainWindow.Top = mainWindowTop;
      }

      /// <summary>
      /// Gives the user a chance to cancel removal. When the setting is off, it returns without
      /// touching ForceCancel.
      /// </summary>
      void RemoveCommand_BeforeExecution(GenericCommand command, GenericCommandBeforeExecutionArgs args)
      {
         // Display Dialog before removing a style ?
         if (!Settings__DataFormatting.Instance.IsPromptingVisualFormatRemoval)
            return;

         ButtonWrapper yes = ButtonsWrapper.DefaultButtons.ButtonYes;
         ButtonWrapper no = ButtonsWrapper.DefaultButtons.ButtonNo;

         // The message body formats the current view model's Name into the localized confirmation
         // text, and the box offers Yes and No plus a don't-show-again option.
         var messageArgs = new MessageCustomBoxArgs(Prism.Applications.Desktop.Common.Resources.Localized.DataFormatting.ConfirmRemoval_title,
         string.Format(Prism.Applications.Desktop.Common.Resources.Localized.DataFormatting.ConfirmRemoval_body_visualFormat, ViewModel.Name), new ButtonsWrapper(new List<ButtonWrapper>() { yes, no }),
         new MessageCustomBoxArgs.DontShowMeAgainHandler(false));

         MessageCustomBox messageBox = new MessageCustomBox(messageArgs);

         var mainWindow = (WindowBase)Window.GetWindow(this);
         messageBox.Owner = mainWindow;

         messageBox.ShowDialog();

         // Only Yes lets removal go ahead, and only then is the don't-show-again choice saved into
         // the setting. No, or closing the box, sets ForceCancel.
         if (messageArgs.ResultButton == yes)
         {
            Settings__DataFormatting.Instance.IsPromptingVisualFormatRemoval = !messageBox.IsDontShowMeAgain;
            args.ForceCancel = false;
         }
         else
            args.ForceCancel = true;
      }

      /// <summary>
      /// A double click on the border runs EditCommand, but only when a view model is present and
      /// the command reports it can execute.
      /// </summary>
      private void Border_MouseDown(object sender, MouseButtonEventArgs e)
      {
         if (e.ClickCount == 2 && ViewModel != null && ViewModel.EditCommand.CanExecute(null))
            ViewModel.EditCommand.Execute();
      }

      private void MenuItem_Rename_Click(object sender, RoutedEventArgs e)
      {
         // Focuses and selects the first TextBox found under this view, so its text can be typed
         // over to rename.
         TextBox inputBox = DependencyTools.FindFirst<TextBox>(this);
         inputBox.Focus();
         inputBox.SelectAll();
      }
   }
}
