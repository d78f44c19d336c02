/*
 * Code-behind that mirrors the DataContext into a typed VisualFormatVM ViewModel dependency
 * property for XAML bindings. It has no other behaviour.
 */
using System.Windows;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Prism.Dravovex;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat
{
   public partial class VisualFormatStylePreviewView
   {
      const string ObjectID = "VisualFormatStylePreviewView";

      public static readonly DependencyProperty ViewModelProperty =
         DependencyProperty.Register("ViewModel", typeof(VisualFormatVM), typeof(VisualFormatStylePreviewView),
         new PropertyMetadata(null,
            new PropertyChangedCallback(ViewModel_Changed)));

      public VisualFormatStylePreviewView()
      {
         InitializeComponent();
      }

      private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
      }

      public VisualFormatVM ViewModel
      {
         get { return (VisualFormatVM)GetValue(ViewModelProperty); }
         set { SetValue(ViewModelProperty, value); }
      }

      /// <summary>
      /// Any DataContext change replaces ViewModel. A context of another type, or null, sets it to
      /// null.
      /// </summary>
      protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
      {
         base.OnPropertyChanged(e);

         if (e.Property == FrameworkElement.DataContextProperty)
            ViewModel = e.NewValue as VisualFormatVM;
      }
   }
}
