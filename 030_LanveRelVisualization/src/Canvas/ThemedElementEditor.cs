using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Editor opened from the canvas keyboard shortcut for the focused titled element: the body
	/// and border theme definitions are shown side by side in property grids and edited in place;
	/// the element is redrawn when the editor closes.
	/// </summary>
	internal static class ThemedElementEditor
	{
		internal static void Show(ThemeColorDef bodyDef, ThemeBorderDef borderDef, object element)
		{
			using (Form form = new Form())
			{
				form.Text = "Theme";
				form.Size = new Size(640, 480);
				form.StartPosition = FormStartPosition.CenterParent;
				SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
				split.Panel1.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = bodyDef });
				split.Panel2.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = borderDef });
				form.Controls.Add(split);
				form.ShowDialog();
			}
			GraphicElementBase ge = element as GraphicElementBase;
			if (ge != null)
				ge.Invalidate();
		}
	}
}
