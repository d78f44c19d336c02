/*
 * Owner-draws list rows bound to result items, with member rows wired to a shared static handler.
 * Each row is painted in two stages: a background (the style's fill colour, then a selection fill,
 * then a hover gradient), then text. When the item's value is a double, the text is split into a
 * label column and a value column. Theme text alignment decides whether the two parts are joined
 * into one centred string, left as label-left/value-right, or swapped. The Graphics transform and
 * clip are changed while drawing and set back before returning, and member rows are indented
 * further while the query builder shows sets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	/// <summary>
	/// Represents list items that display Prism.Libraries.QuestionComposition.Data.IMember in a LanveRel.InformationSharing.ListView.
	/// </summary>
	public class ListMemberItem : ListItemBase
	{
		/// <summary>
		/// Constructs ListMemberItem instance bound with the specified LanveRel.IntelliAppServices.Data.Results.ArrayItem.
		/// </summary>
		/// <param name="view">The LanveRel.InformationSharing.ListView that uses this item.</param>
		/// <param name="dataItem">The LanveRel.IntelliAppServices.Data.Results.ArrayItem that contains Prism.Libraries.QuestionComposition.Data.IMember.</param>
		public ListMemberItem(ListView view, ArrayItem dataItem)
			: base(view, dataItem) 
		{
       		// The list's owner-draw calls DrawMemberItem for this item through the shared
       		// delegate.
       		OwnerDrawHandler = DrawingHandler;
		}
		/// <summary>
		/// Gets underlying Prism.Libraries.QuestionComposition.Data.IMember instance.
		/// </summary>
		public IMember Member{ get { return (IMember)((ResultItem)DataItem).ResultObject; }}
      	
      	/// <summary>
      	/// One delegate instance serves every member item.
      	/// </summary>
      	static readonly System.Action<TextualListItem, TextualListItemElement, ExtendedGraphics> DrawingHandler = ListViewItemDrawing.DrawMemberItem;
	}
	
	internal static class ListViewItemDrawing
	{
		/// <summary>
		/// Pixel gap between image and text, applied only when the item has an image.
		/// </summary>
		const int ImageTextPadding = 4;
		const int DefaultPadding = 2;
		/// <summary>
		/// Member rows use this left offset while sets are shown, indenting them past set rows,
		/// which are drawn with DefaultPadding.
		/// </summary>
		const int MemberPadding = 16;
		
		static void DrawItemBackground(
			ListItemBase item, TextualListItemElement element, ExtendedGraphics eg,
			ThemeColorDef backDef, Rectangle backRectangle)
		{
			// The style's background, defaulting to transparent, is filled only if its alpha is
			// above zero, and set items never get it.
			var backgroundBrush = (SolidBrush)DataboundExtensions.TryGetBackgroundBrush(((ResultItem)item.DataItem).Style, Color.Transparent);
			
			if(backgroundBrush.Color.A>0 && !(item is ListSetItem))
			{
				eg.Graphics.FillRectangle(backgroundBrush, backRectangle);
			}
			
			// Selection fill and one-pixel border use a colour derived from the theme's origin
			// colour, painted over any style background.
			if(item.Selected && item.List.DisplaySelection)
			{
				var color = CColors.GetNiceLookingSelectionColor(backDef.Theme.Origin);
				
				eg.Graphics.FillRectangle(CBrushes.GetSolidBrush(color), backRectangle);
				eg.Graphics.DrawRectangle(CPens.GetPen(1f, color), backRectangle);
			}

			// Hover highlight needs an enabled list with highlighting on, and is skipped while a
			// text hint is displayed.
			if(item.List.Enabled && element.MouseOver && item.List.HighLightItems && !element.IsDisplayingTextHint)
			{
				HSL hsl;
				Color c1, c2;
				
				// Keeps the theme colour's hue and saturation and varies lightness: gradient from
				// 0.95 down to 0.79 at alpha 200, outer border at 0.6, then an inner border at
				// 0.99 inset one pixel on every side.
				hsl = HSL.RGB_to_HSL(backDef.Theme.Origin);
				hsl.L = 0.95;
				c1 = HSL.HSL_to_RGB(hsl);
				hsl.L = 0.79;
				c2 = HSL.HSL_to_RGB(hsl);
				
				using(var path1 = CommonDrawingFunctions.GetRoundRectangle(backRectangle, DefaultPadding))
				{
					// The gradient band runs from y = -1 over Height + 2 pixels, so its end
					// colours fall just outside the row, whose bounds start at Y = 0.
					using(var lgb = new LinearGradientBrush(new Rectangle(0, -1, 1, backRectangle.Height+2), Color.FromArgb(200, c1), Color.FromArgb(200, c2), LinearGradientMode.Vertical))
					{
						eg.Graphics.FillPath(lgb, path1);
					}
					hsl.L = 0.6;
					eg.Graphics.DrawPath(CPens.GetPen(1f, Color.FromArgb(200, HSL.HSL_to_RGB(hsl))), path1);
				}
				
				using(var path2 = CommonDrawingFunctions.GetRoundRectangle(new Rectangle(backRectangle.X+1, backRectangle.Y+1, backRectangle.Width-2, backRectangle.Height-2), DefaultPadding))
				{
					hsl.L = 0.99;
					eg.Graphics.DrawPath(CPens.GetPen(1f, Color.FromArgb(215, HSL.HSL_to_RGB(hsl))), path2);
				}
			}
		}
		
		static Rectangle GetItemBounds(
			ListItemBase item, TextualListItemElement element)
		{
			// Bounds start at the horizontal scroll position and are 4 pixels narrower than the
			// client area; Y is always 0.
			int x = ((ScrollableGraphicElement)item.List).ScrollPosition.X;
			return new Rectangle(x, 0, ((ScrollableGraphicElement)item.List).ClientSize.Width-4, element.Height);
		}
		
		static void DrawItem(
			ListItemBase item, TextualListItemElement element, ExtendedGraphics eg, int offsetx)
		{
			Rectangle itemRectangle = GetItemBounds(item, element);
			
			ThemeFontDef fontDef = ((ScrollableGraphicElement)item.List).Theme[ThemeFontDefs.MemberItem];
			ThemeColorDef backDef = ((ScrollableGraphicElement)item.List).Theme[ThemeBodyColorDefs.Body_Background];
			
			DrawItemBackground(item, element, eg, backDef, itemRectangle);

			Rectangle imageRectangle = new Rectangle(0, 0, 0, 0);
			int imageTextPadding = 0;
			
			if(item.Image!=null)
			{
				// Reserves room for the image, vertically centred: element height 20 and image
				// height 16 give y = 2.
				imageRectangle = new Rectangle(0, (element.Height - item.Image.Height) / 2, item.Image.Width, item.Image.Height);
				imageTextPadding = ImageTextPadding;
			}

			// Cloned so the alignment changes below leave the shared default format untouched; the
			// clone is disposed after drawing.
			StringFormat fmt = (StringFormat)DrawingConstants.DefaultStringFormat.Clone();
			fmt.LineAlignment = StringAlignment.Center;
			
			// vertical aligning
			Rectangle textRectangle = new Rectangle(0, 0, 0, item.List.Font.Height);

			// horizontal aligning
			textRectangle.Width = itemRectangle.Width - offsetx - imageRectangle.Width - imageTextPadding;
			// Text spans the full row height and LineAlignment Center centres it vertically.
			textRectangle.Height = itemRectangle.Height;

			string left = item.Text;
			string right = null;
			Mask m;
			
			// A double value fills the right column, formatted by the style's numeric mask or else
			// with "n1", for example 1234.56 as "1,234.6" under an en-US culture.
			if(item.DataItem.Value is double)
			{	// если есть значение то делим пространство. Слева - подпись справа - значения.
				if(((ResultItem)item.DataItem).Style != null && ((ResultItem)item.DataItem).Style.TryGetValue<Mask>(StyleProperties.NumericMaskProperty, out m))
				{
					right = m.ApplyOn(item.DataItem.Value.Value);
				}
				else
				{
					right = item.DataItem.Value.Value.ToString("n1");
				}
			}
			
			// Centred text joins label and value with a space into one string.
			if(fontDef.TextAlign==HorizontalAlignment.Center)
			{	// совмещаем обе части
				if(right!=null)
				{
					left += ' ' + right;
					right = null;
				}
			}
			else if(fontDef.TextAlign==HorizontalAlignment.Right)
			{	// всегда переставляем колонки местами
				// Right alignment swaps the columns, so the value is drawn near and the label far;
				// with no value, left becomes null and only the label is drawn.
				left = right;
				right = item.Text;
				textRectangle.X = 0;
			}
			
			if(fontDef.TextAlign==HorizontalAlignment.Center)
			{
				// Centring uses the measured label width only: row 200, caption 80, image 16 and
				// padding 4 give offsetx = (200 - 100) / 2 = 50.
				item.CaptionWidth = (int)Math.Ceiling(eg.Graphics.MeasureString(item.Text, fontDef.Font, Point.Empty, StringFormat.GenericTypographic).Width);
				textRectangle.Width = itemRectangle.Width - imageRectangle.Width - imageTextPadding;
				offsetx = (itemRectangle.Width - (item.CaptionWidth + imageRectangle.Width + imageTextPadding)) / 2;
			}
			else if(fontDef.TextAlign==HorizontalAlignment.Right)
			{
				offsetx = 0;
			}
			
			// Both shifts are undone by the single translation at the end, so they must stay
			// matched or later rows would draw shifted.
			eg.Graphics.TranslateTransform(offsetx, 0);
			eg.Graphics.TranslateTransform(imageRectangle.Width + imageTextPadding, 0);

			Region oldClip = eg.Graphics.Clip;
			// Text is clipped to the row rectangle, and the previous clip is restored after
			// drawing.
			eg.Graphics.SetClip(itemRectangle, System.Drawing.Drawing2D.CombineMode.Intersect);

			Brush foreBrush = DataboundExtensions.TryGetForegroundBrush(((ResultItem)item.DataItem).Style, fontDef.Color);
			// Selected rows always draw white text, overriding the style colour.
			if(item.Selected)
				foreBrush = CBrushes.GetSolidBrush(Color.White);

			Font font = DataboundExtensions.TryGetFont(((ResultItem)item.DataItem).Style, fontDef.Font);

			if(left!=null)
			{
				fmt.Alignment = StringAlignment.Near;
				eg.Graphics.DrawString(left, font, foreBrush, textRectangle, fmt);
			}
			if(right!=null)
			{
				fmt.Alignment = StringAlignment.Far;
				eg.Graphics.DrawString(right, font, foreBrush, textRectangle, fmt);
			}

			eg.Graphics.SetClip(oldClip, System.Drawing.Drawing2D.CombineMode.Replace);
			fmt.Dispose();

			eg.Graphics.TranslateTransform(-(offsetx + imageRectangle.Width + imageTextPadding), 0);
		}
		
		static internal void DrawSetItem(TextualListItem item, TextualListItemElement element, ExtendedGraphics eg)
		{
			// A null item or graphics is silently ignored.
			if(item==null || eg==null)
				return;

			DrawItem((ListItemBase)item, element, eg, DefaultPadding);
	    }

	    static internal void DrawMemberItem(TextualListItem item, TextualListItemElement element, ExtendedGraphics eg)
		{
			if(item==null || eg==null || element==null)
				return;

	    	ListItemBase lvitem = (ListItemBase)item;
	    	int extraPadding = DefaultPadding;
	    	// Member rows are indented by MemberPadding only while the query builder is showing
	    	// sets; otherwise they use DefaultPadding.
	    	if(lvitem.View.ListDocument.QueryBuilder.IsShowingSets)
	    		extraPadding = MemberPadding;
	    	DrawItem(lvitem, element, eg, extraPadding);
	    }
	}
}
