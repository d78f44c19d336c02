/*
 * WPF application root that stays running until shutdown is requested explicitly instead of when
 * windows close, then loads its XAML-defined content.
 */
using System.Windows;

using System.Windows.Markup;

namespace Prism.Applications.Desktop.Common
{
   /// <summary>
   /// Interaction logic for PrismWpfApplication.xaml
   /// </summary>
   public partial class PrismWpfApplication : Prism.Runtime.Base.AppBase
   {
      public PrismWpfApplication()
      {
         this.ShutdownMode = ShutdownMode.OnExplicitShutdown;

         InitializeComponent();
      }
   }
}
