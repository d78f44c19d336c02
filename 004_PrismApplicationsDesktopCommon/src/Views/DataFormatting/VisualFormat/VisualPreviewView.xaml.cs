/*
 * Code-behind that mirrors the DataContext into a ViewModel dependency property holding a
 * VisualFormat model. Because the property is registered with AffectsRender, each new value
 * triggers a re-render of the view.
 */
using System.Windows;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Dravovex;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat
{
   public partial class VisualPreviewView
   {
      const string ObjectID = "VisualPreviewView";

      public static readonly DependencyProperty ViewModelProperty =
         DependencyProperty.Register("ViewModel", typeof(LanveRel.InformationSourceManager.DataFormatting.VisualFormat), typeof(VisualPreviewView),
         new FrameworkPropertyMetadata(null,
            FrameworkPropertyMetadataOptions.AffectsRender,
            new PropertyChangedCallback(ViewModel_Changed)));

      public VisualPreviewView()
      {
         InitializeComponent();
      }

      private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
      }

      public LanveRel.InformationSourceManager.DataFormatting.VisualFormat ViewModel
      {
         get { return (LanveRel.InformationSourceManager.DataFormatting.VisualFormat)GetValue(ViewModelProperty); }
         set { SetValue(ViewModelProperty, value); }
      }

      /// <summary>
      /// Each DataContext change replaces ViewModel. A context that is not a VisualFormat sets it
      /// to null.
      /// </summary>
      protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
      {
         base.OnPropertyChanged(e);

         if (e.Property == FrameworkElement.DataContextProperty)
            ViewModel = e.NewValue as LanveRel.InformationSourceManager.DataFormatting.VisualFormat;
      }
   }
}
