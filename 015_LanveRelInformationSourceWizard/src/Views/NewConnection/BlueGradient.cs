using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanveRel.InformationSourceWizard.Views.NewConnection
{
    /// <summary>
    /// The thin separator line of the wizard pages (written from its caller, DimensionsProperties):
    /// a picture filled left to right from white to the wizard blue.
    /// </summary>
    public class BlueGradient : Picture
    {
        public BlueGradient()
        {
            Fill = new LinearGradientFill { Angle = 0F, StartColor = Color.White, EndColor = Color.FromArgb(64, 128, 200) };
        }
    }
}
