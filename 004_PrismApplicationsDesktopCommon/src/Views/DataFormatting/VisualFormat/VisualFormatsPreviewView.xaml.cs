/*
 * Preview list for a collection of visual formats. The DataContext is mirrored into ViewModel, and
 * the change callback moves a NewCommand handler from the old collection view model to the new
 * one. When a new format is created, it is flagged Editable. A VisualFormatPreviewView whose view
 * model carries that flag runs EditCommand at its Loaded event, so the editor opens for the new
 * format.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat
{
   public partial class VisualFormatsPreviewView
   {
      const string ObjectID = "VisualFormatsPreviewView";

      public static readonly DependencyProperty ViewModelProperty =
         DependencyProperty.Register("ViewModel", typeof(VisualFormatCollectionVM), typeof(VisualFormatsPreviewView),
         new PropertyMetadata(null,
            new PropertyChangedCallback(ViewModel_Changed)));

      public VisualFormatsPreviewView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Unsubscribes from the old collection before subscribing to the new one, so a replaced
      /// collection stops flagging formats for this view.
      /// </summary>
      private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var owner = d as VisualFormatsPreviewView;

         owner.Unregister(e.OldValue as VisualFormatCollectionVM);
         owner.Register(e.NewValue as VisualFormatCollectionVM);
      }

      public VisualFormatCollectionVM ViewModel
      {
         get { return (VisualFormatCollectionVM)GetValue(ViewModelProperty); }
         set { SetValue(ViewModelProperty, value); }
      }

      /// <summary>
      /// Register and Unregister ignore null, which covers the initial assignment and a cleared
      /// DataContext.
      /// </summary>
      private void Register(VisualFormatCollectionVM vm)
      {
         if (vm == null)
            return;

         vm.NewCommand.Executed += NewCommand_Executed;
      }

      private void Unregister(VisualFormatCollectionVM vm)
      {
         if (vm == null)
            return;

         vm.NewCommand.Executed -= NewCommand_Executed;
      }

      /// <summary>
      /// A DataContext that is not a VisualFormatCollectionVM sets ViewModel to null, which
      /// unregisters the handler through the change callback.
      /// </summary>
      protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
      {
         base.OnPropertyChanged(e);

         if (e.Property == FrameworkElement.DataContextProperty)
            ViewModel = e.NewValue as VisualFormatCollectionVM;
      }

      /// <summary>
      /// Only command results of type VisualFormatVM are handled. Any other result leaves
      /// everything unchanged.
      /// </summary>
      private void NewCommand_Executed(GenericCommand command, GenericCommandExecutedArgs args)
      {
         VisualFormatVM vm = args.CommandResult as VisualFormatVM;
         if (vm == null)
            return;

         // Adds Editable with a bitwise OR, so instructions already set on the new view model are
         // kept.
         vm.Instructions |= VisualFormatVM.InstanceInstructions.Editable;
      }
   }
}
