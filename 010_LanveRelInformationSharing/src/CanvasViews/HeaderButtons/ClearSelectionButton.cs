/*
 * Header button that clears the selection of the widget behind the selected canvas element.
 * SetElement reaches the visual's document, looking inside grid and chart containers, and requires
 * it to be an ISelectionWidget, throwing otherwise. ExecuteButton then clears that selection and
 * updates the canvas header.
 */
#region Usings

using System;
using System.Windows.Forms;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Chart;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;

#endregion

namespace LanveRel.InformationSharing.CanvasViews.HeaderButtons
{
	/// <summary>
	/// Canvas Header Button.
	/// </summary>
	public class ClearSelectionButton : HeaderButton
	{
		#region Constants

		/// <summary>
		/// Key for Helper
		/// </summary>
		public const string _Key = "HeaderButton_ClearSelection";

		#endregion

		#region Members

		/// <summary>
		/// Set by SetElement and null after ClearElement. ExecuteButton calls it directly, so an
		/// element must be set first.
		/// </summary>
		private ISelectionWidget _widget;
		
		#endregion

		#region Construction

		public ClearSelectionButton(Core.Visualization.Canvas.Canvas owner)
			: base(owner, _Key)
		{
			_image = ResourceExtractor.GetImage("CanvasHeaderButtons.clearSelection.png");
			Tooltip = new TooltipData("Clear Widget's Selection");
		}

		#endregion

		#region Methods

		protected override void ExecuteButton(ButtonExeArgs args)
		{
			// The change is reported with the INTERNAL source, and all three flags are passed as
			// true.
			_widget.ClearSelection(SelectionChangedSources.INTERNAL, true, true, true);
			
			if (_owner == null)
			{
				return;
			}

			// Updates the canvas header after the selection is cleared. This step is skipped when
			// there is no owner canvas.
			_owner.ElementsManager.CanvasHeader.Update();
		}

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

			// Grid and chart containers are unwrapped to the visual inside them. Other elements
			// must be the visual themselves.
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

			_widget = eVis.Document as ISelectionWidget;

			if (_widget == null)
			{
				throw new InvalidOperationException(eVis.Document.Title + " Isn't IWidget");
			}
		}

		#endregion

	}
}
