// Stand-in for DevComponents DotNetBar: Slider control (a TrackBar with DotNetBar's Step name).
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class Slider : TrackBar
    {
        public Slider() { TickStyle = TickStyle.None; }
        public int Step { get => SmallChange; set => SmallChange = value; }
        public bool LabelVisible { get; set; }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }
}
