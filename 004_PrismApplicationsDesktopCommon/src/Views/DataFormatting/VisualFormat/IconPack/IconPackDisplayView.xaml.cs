/*
 * Code-behind that mirrors the view's DataContext into a typed ViewModel dependency property. XAML
 * bindings can then target ViewModel even when the DataContext holds something else.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.VisualFormat.IconPack
{
   public partial class IconPackDisplayView
   {
      const string ObjectID = "IconPackDisplayView";

      public static readonly DependencyProperty ViewModelProperty =
         DependencyProperty.Register("ViewModel", typeof(LanveRel.InformationSharing.ViewModels.DataFormatting.IconPackVM), typeof(IconPackDisplayView),
         new PropertyMetadata(null,
            new PropertyChangedCallback(ViewModel_Changed)));

      public IconPackDisplayView()
      {
         InitializeComponent();
      }

      private static void ViewModel_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
      }

      /// <summary>
      /// The getter casts whatever the property system holds, which is null until a DataContext or
      /// a direct set supplies a value.
      /// </summary>
      public IconPackVM ViewModel
      {
         set { SetValue(ViewModelProperty, value); }
         get { return (IconPackVM)GetValue(ViewModelProperty); }
      }

      /// <summary>
      /// Each DataContext change overwrites ViewModel. A context that is not an IconPackVM, or a
      /// null context, resets ViewModel to null, so a value set directly does not survive the next
      /// DataContext change.
      /// </summary>
      protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
      {
         base.OnPropertyChanged(e);

         if (e.Property == FrameworkElement.DataContextProperty)
            ViewModel = e.NewValue as IconPackVM;
      }
   }
}
