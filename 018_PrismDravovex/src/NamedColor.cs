/*
 * Pairs a display name with a Color and a SolidColorBrush built once from that color; ToString
 * returns the name, so lists and combo boxes show it.
 */
namespace Prism.Dravovex
{
    using System.Windows.Media;

    public class NamedColor
    {
        public string Name { get; private set; }

        public Color Color { get; private set; }

        public Brush Brush { get; private set; }

        public NamedColor(string name, Color color)
        {
            Name = name;
            Color = color;
            Brush = new SolidColorBrush(color);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
