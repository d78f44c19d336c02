/*
 * Code-behind for a view that accepts an icon-pack condition view model through a set-only
 * ViewModel dependency property. Setting it stores the value in the property system, and the
 * change callback does nothing further.
 */
using System.Windows;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Dravovex;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.IconPack
{
   public partial class IconPackConditionEditorView
   {
      const string ObjectID = "IconPackConditionEditorView";

      public IconPackConditionEditorView()
      {
         InitializeComponent();
      }

      private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
      }

      public ConditionVM ViewModel
      {
         set { SetValue(ViewModelProperty, value); }
      }

      /// <summary>
      /// The property is registered with IconPackConditionVM as its value type, so the property
      /// system accepts only instances of that type or null.
      /// </summary>
      public static readonly DependencyProperty ViewModelProperty =
         DependencyProperty.Register("ViewModel", typeof(IconPackConditionVM), typeof(IconPackConditionEditorView),
         new PropertyMetadata(null,
            new PropertyChangedCallback(ViewModel_Changed)));
   }
}
