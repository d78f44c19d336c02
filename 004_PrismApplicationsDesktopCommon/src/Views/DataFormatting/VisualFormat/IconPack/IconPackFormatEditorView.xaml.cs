/*
 * Editor view for an icon-pack format. The DataContext is mirrored into ViewModel as an
 * IconPackFormatVM. When the user picks an icon pack, the chosen pack's name is written into the
 * underlying IconPackFormat model, and every condition view model is re-attached to its model so
 * it reflects the new pack.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Dravovex;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.IconPack
{
   public partial class IconPackFormatEditorView
   {
      const string ObjectID = "IconPackFormatEditorView";

      public static readonly DependencyProperty ViewModelProperty =
         DependencyProperty.Register("ViewModel", typeof(IconPackFormatVM), typeof(IconPackFormatEditorView),
         new PropertyMetadata(null,
            new PropertyChangedCallback(ViewModel_Changed)));

      public IconPackFormatEditorView()
      {
         InitializeComponent();
      }

      private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
      }

      public IconPackFormatVM ViewModel
      {
         get { return (IconPackFormatVM)GetValue(ViewModelProperty); }
         set { SetValue(ViewModelProperty, value); }
      }

      /// <summary>
      /// Copies the DataContext into ViewModel whenever it changes. A context of any other type
      /// sets ViewModel to null.
      /// </summary>
      protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
      {
         base.OnPropertyChanged(e);

         if (e.Property == FrameworkElement.DataContextProperty)
            ViewModel = e.NewValue as IconPackFormatVM;
      }

      /// <summary>
      /// Handles selection changes in the icon pack selector and pushes the newly selected pack
      /// into the format model.
      /// </summary>
      private void iconPack_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // Selection changes raised before the view is loaded, such as the initial selection from
         // a binding, are ignored, so the model is not rewritten while the view is being built.
         if (!IsLoaded)
            return;

         // Only the first added item is used. A change that only removes a selection leaves the
         // model untouched.
         if (e.AddedItems.Count == 0)
            return;

         IconPackVM addedIconPack = e.AddedItems[0] as IconPackVM;
         if (addedIconPack == null)
            return;

         (ViewModel.Model as IconPackFormat).IconPackName = addedIconPack.Name;
         // Re-attaches each condition view model to its existing model, passing false as the
         // second argument, so every condition picks up the icon pack name set just above.
         ViewModel.Conditions.ViewModels.ForEach((ConditionVM vm) => vm.AttachModel(vm.Model, false));
      }
   }
}
