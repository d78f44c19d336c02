/*
 * Header button that opens a widget-to-widget settings menu just below itself, for the widget
 * behind the selected canvas element. SetElement finds the element's document, looking inside grid
 * and chart containers, and stores it as an IWidget. It disables the button when that widget is a
 * chart that is not stand-alone. On mouse-up it fetches the menu from the widget's app menu
 * creator, pins a rendered image of the button to the canvas as a keyed image layer, and shows the
 * popup. The PopupMenuClosed handler removes that layer again. Tooltips are built once in the
 * constructor and chosen on mouse enter.
 */
#region Usings

using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Chart;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;

#endregion

namespace LanveRel.InformationSharing.CanvasViews.HeaderButtons
{
	/// <summary>
	/// Canvas Header Button.
	/// </summary>
	public class ApplyScopeInputButton : HeaderButtonBase
	{
		#region Constants

		/// <summary>
		/// Key for Helper
		/// </summary>
		public const string _Key = "HeaderButton_ScopeInput";

		/// <summary>
		/// (Static) Key for Image Layer.
		/// </summary>
		private const string _ImageLayerKey = "IL.ScopeInput";

		#endregion

		#region Members

		/// <summary>
		/// Widget resolved from the current element. It is null when no element is set or after
		/// ClearElement, and the mouse handlers read it.
		/// </summary>
		private IWidget       _widget;
		private TooltipData _disabledTooltip;
		private TooltipData _enabledTooltip;
		/// <summary>
		/// Used when the button is disabled because the widget is a chart document whose
		/// IsStandAlone is false.
		/// </summary>
		private TooltipData _linkedChartDisabledTooltip;

		#endregion

		#region Construction

		public ApplyScopeInputButton(Core.Visualization.Canvas.Canvas owner)
			: base(owner, _Key)
		{
			_image = ResourceExtractor.GetImage("CanvasHeaderButtons.apply_scope_input.png");
			// Unsubscribed in Dispose. The handler removes the layer by key whenever the owner
			// reports that a popup menu closed.
			_owner.PopupMenuClosed += _owner_PopupMenuClosed;
			_enabledTooltip = new TooltipData("Widget Interconnectivity Settings");
			var sb = new StringBuilder();
			TooltipData.AppendHeaderText(sb, "Widget Interconnectivity Settings");
			TooltipData.AppendNewLine(sb);
			TooltipData.AppendNewLine(sb);
			TooltipData.AppendBodyText(sb, "You must add data to the widget before applying background from other Widgets.");
			// The disabled tooltips have an empty header, so their header and body markup both go
			// into BodyText through the builder.
			_disabledTooltip = new TooltipData(string.Empty);
			_disabledTooltip.BodyText = sb.ToString();
			sb = new StringBuilder();
			TooltipData.AppendHeaderText(sb, "Widget Interconnectivity Settings");
			TooltipData.AppendNewLine(sb);
			TooltipData.AppendNewLine(sb);
			TooltipData.AppendBodyText(sb, "Cannot change settings for Chart. Modify settings from it's source Pivot instead.");
			_linkedChartDisabledTooltip = new TooltipData(string.Empty);
			_linkedChartDisabledTooltip.BodyText	   = sb.ToString();
		}

		#endregion

		#region Methods

		protected override void ClearElement()
		{
			base.ClearElement();
			_widget = null;
		}

		protected override void SetElement(ICanvasHeaderOwner element)
		{
			base.SetElement(element);
			_widget = null;
			if (element == null)
			{
				return;
			}

			IElementVisual eVis = null;

			// Grid and chart containers wrap the visual that holds the document. Any other element
			// must be the visual itself, or the next check throws.
			if (_element is GridContainer)
			{
				eVis = (_element as GridContainer).Grid as IElementVisual;
			}
			else if (_element is ChartContainer)
			{
				eVis = (_element as ChartContainer).Chart as IElementVisual;
			}
			else
			{
				eVis = _element as IElementVisual;
			}

			if (eVis == null)
			{
				throw new InvalidOperationException(_element + " Isn't IElementView");
			}

			_widget = eVis.Document as IWidget;

			if (_widget == null)
			{
				throw new InvalidOperationException(eVis.Document.Title + " Isn't IWidget");
			}

			// Only a chart document with IsStandAlone false disables the button. For example, a
			// grid widget or a stand-alone chart leaves Enabled true.
			var inValid = _widget is ChartDocument && ((ChartDocument)_widget).IsStandAlone == false;
			Enabled     = inValid == false;
		}

		public override void Dispose()
		{
			_widget = null;
			if (_owner != null)
			{
				_owner.PopupMenuClosed -= _owner_PopupMenuClosed;
			}

			base.Dispose();
		}

		protected override void TriggerMouseEnter()
		{
			if (Enabled == true)
			{
				_cursor   = Cursors.Hand;
				Tooltip   = _enabledTooltip;
			}
			else
			{
				_cursor = Cursors.Default;
				// Same test as in SetElement, so the tooltip names the reason Enabled was cleared.
				// Any other disabled state gets the "add data" text.
				var isIvalid = _widget is ChartDocument && ((ChartDocument)_widget).IsStandAlone == false;
				if (isIvalid)
				{
					Tooltip = _linkedChartDisabledTooltip.Clone();
				}
				else
				{
					Tooltip = _disabledTooltip.Clone();
				}
			}

			base.TriggerMouseEnter();
		}

		protected override void TriggerMouseLeave()
		{
			base.TriggerMouseLeave();
			// Clears the pressed state, so a press that leaves the button is not treated as still
			// held.
			_mouseDown = false;
		}

		protected override void TriggerMouseUp(MouseEventArgs e)
		{
			base.TriggerMouseUp(e);

			// The base handler runs first, even when the button is disabled.
			if(!Enabled)
			{
				return;
			}

			// The menu items come from the app's menu creator for this widget, built for the tool
			// panel type.
			var menu = (_widget.Root as IIntelliApp).IntelliApp.IntelliMenuCreator.CreateW2WMenuItem(_widget, PanelType.Tool).Items;

			// The popup is anchored at the button's left edge, 2 pixels below its bottom, and
			// converted to screen coordinates before showing.
			int x = (int)Math.Round(_absbounds.X);
			int y = (int)Math.Round(_absbounds.Bottom + 2);
			// The image layer is added under _ImageLayerKey, and _owner_PopupMenuClosed removes it
			// by the same key, so both places must use the same constant.
			ImageLayer layer = new ImageLayer(RenderToImage(), _ImageLayerKey, Point.Round(_owner.ConvertCanvasToAbsoluteFloat(_bounds.Location)));
			_owner.ImageLayers.Add(layer);
			_owner.ShowPopupMenu(menu, _owner.PointToScreen(new Point(x, y)));
		}

		private void _owner_PopupMenuClosed(object sender, EventArgs e)
		{
			_owner.ImageLayers.Remove(_ImageLayerKey, true);
		}

		#endregion
	}
}
