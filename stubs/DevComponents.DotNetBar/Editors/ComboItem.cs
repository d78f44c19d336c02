// Stand-in for DevComponents DotNetBar (DevComponents.Editors namespace): ComboItem entry of combo boxes, and editor enums.
using System;
using System.Drawing;

namespace DevComponents.Editors
{
    public class ComboItem : ICloneable
    {
        public ComboItem() { }
        public ComboItem(string text) { Text = text; }
        public ComboItem(string text, Color foreColor) { Text = text; ForeColor = foreColor; }
        public string Text { get; set; } = "";
        public string FontName { get; set; }
        public float FontSize { get; set; }
        public FontStyle FontStyle { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Image Image { get; set; }
        public int ImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public object Value { get; set; }
        public string Name { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public StringAlignment TextLineAlignment { get; set; }
        public bool IsFontItem { get; set; }
        public object Clone() => MemberwiseClone();
        public override string ToString() => Text;
    }

    public enum eHorizontalAlignment { Left, Center, Right }
    public enum eDateTimePickerFormat { Long, Short, LongTime, ShortTime, Custom }
}
