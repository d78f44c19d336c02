/*
 * A bindable list holding one BindableColor for each named color exposed as a public static
 * property of System.Windows.Media.Colors, built anew in each constructor call.
 */
namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Styles
{
    #region Using

    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using Prism.Runtime.Base.ObjectModel;

    #endregion

    public class BasicColors : BindableCollection<BindableColor>
    {
        public BasicColors()
        {
            // Static properties are read with a null target; the property name becomes the entry's
            // Name.
            typeof(System.Windows.Media.Colors).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                                .ToList()
                                .ForEach(pi => Add(new BindableColor((System.Windows.Media.Color)typeof(System.Windows.Media.Colors).GetProperty(pi.Name).GetValue(null, null), pi.Name)));
            
        }
        
    }
}
