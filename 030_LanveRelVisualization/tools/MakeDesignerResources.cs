// Writes the designer .resources of 030 (images/icon/lists the InitializeComponent code reads).
// The original resx content (logos, toolbar glyphs) is not available: images are blank
// transparent bitmaps of the size the code draws, the icon a blank 16x16 icon.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;

class MakeRes
{
    /// <summary>
    /// Cleared to transparent, so the 32-bit ARGB bitmap has no visible pixels.
    /// </summary>
    static Bitmap Blank(int w, int h) { var b = new Bitmap(w, h, PixelFormat.Format32bppArgb); using (var g = Graphics.FromImage(b)) g.Clear(Color.Transparent); return b; }
    /// <summary>
    /// Builds a 16x16, 32-bit icon in memory in the ICO file layout and loads it through the Icon
    /// stream constructor.
    /// </summary>
    static Icon BlankIcon()
    {
        var ms = new MemoryStream(); var w = new BinaryWriter(ms);
        // Image size is the 40-byte bitmap header, 1024 colour bytes and a 64-byte AND mask (16
        // rows of 4 bytes), 1128 in all.
        int xor = 16 * 16 * 4, and = 16 * 4; int img = 40 + xor + and;
        w.Write((short)0); w.Write((short)1); w.Write((short)1);
        // Single directory entry; the image starts at byte 22, after the 6-byte file header and
        // this 16-byte entry.
        w.Write((byte)16); w.Write((byte)16); w.Write((byte)0); w.Write((byte)0); w.Write((short)1); w.Write((short)32); w.Write(img); w.Write(22);
        // Height is written as 32 because in an icon it covers the colour image and the mask
        // together.
        w.Write(40); w.Write(16); w.Write(32); w.Write((short)1); w.Write((short)32); w.Write(0); w.Write(xor + and); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
        // Colour bytes stay zero, and every mask byte set to 0xFF marks each pixel transparent.
        w.Write(new byte[xor]); byte[] m = new byte[and]; for (int i = 0; i < and; i++) m[i] = 0xFF; w.Write(m);
        ms.Position = 0; return new Icon(ms);
    }
    /// <summary>
    /// kv holds pairs: each even entry is a resource name and the next is its value, written to
    /// name.resources in dir.
    /// </summary>
    static void Write(string dir, string name, params object[] kv)
    {
        using (var rw = new ResourceWriter(Path.Combine(dir, name + ".resources")))
            for (int i = 0; i < kv.Length; i += 2) rw.AddResource((string)kv[i], kv[i + 1]);
    }
    static void Main(string[] a)
    {
        // a[0] is the output directory.
        string d = a[0];
        Write(d, "LanveRel.Visualization.Canvas.CanvasBackground",
            "$this.ImageDataObjects", Blank(16, 16), "$this.ImageDataObjects1", Blank(16, 16), "$this.ImageDataObjects2", Blank(16, 16),
            "$this.ImageDataObjects3", Blank(16, 16), "$this.ImageDataObjects4", Blank(16, 16), "$this.ImageDataObjects5", Blank(16, 16));
        foreach (var n in new[] { "circular1.VistaGuage", "LanveRel.Visualization.Widgets.CommonElements.GradientControl",
            "LanveRel.Visualization.Widgets.Indicators.CircularGauges.PercentileGauge", "LanveRel.Visualization.Widgets.Indicators.Other.Calendar" })
            Write(d, n, "$this.ImageDataObjects", Blank(16, 16));
        // Both needle element keys get an empty ArrayList.
        Write(d, "LanveRel.Visualization.DateTimeControls.MonthView.RangeMonthBox",
            "StartRangeMonthBox.CommonNeedleElements", new ArrayList(), "EndRangeMonthBox.CommonNeedleElements", new ArrayList());
        // The icon pair comes first, then one image pair per button, flattened into a single
        // name/value array for Write.
        var pp = new ArrayList { "$this.Icon", BlankIcon() };
        foreach (var b in new[] { "DoublePageButton", "FirstPageButtonItem", "LastPageButtonItem", "MultiPageButton", "NextButtonItem", "PrevPageButtonItem", "PrintButton", "PrintPropertiesButton", "SinglePageButton" })
        { pp.Add(b + ".Image"); pp.Add(Blank(16, 16)); }
        Write(d, "LanveRel.Visualization.Canvas.Printing.PrintPreview", pp.ToArray());
    }
}
