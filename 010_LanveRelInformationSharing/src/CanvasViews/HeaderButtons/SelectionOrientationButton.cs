/*
 * State button that toggles a widget's selection between data and formatting orientation. Its
 * tooltip states the current mode or why the button is disabled. SetElement enables the button for
 * non-chart elements; for charts, it follows the chart document's DataSelection.SupportSelection.
 * It then refreshes the tooltip. OnCheckedChanged rebuilds the tooltip and shows it again through
 * the owner. Each tooltip text is built the first time it is needed and cached in a field.
 */
#region Usings

using System.Text;
using System.Windows.Forms;

using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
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
	public class SelectionOrientationButton : HeaderStateButton
	{
		#region Constants

		/// <summary>
		/// Key for Helper
		/// </summary>
		public const string _Key = "HeaderButton_SelectionOrientation";

		#endregion

		#region Members

		/// <summary>
		/// Cached tooltip markup, one field per case. UpdateTooltipText fills each field on first
		/// use.
		/// </summary>
		private string _no3dsupportTooltipText;
		private string _noDataTooltipText;
		private string _dataselectionTooltipText;
		private string _formattingselectionTooltipText;

		#endregion

		#region Construction

		public SelectionOrientationButton(Core.Visualization.Canvas.Canvas canvas)
			: base(canvas, _Key)
		{
			Image = ResourceExtractor.GetImage("CanvasHeaderButtons.selection_orientation.png");
		}

		#endregion
		
		#region Methods

		/// <summary>
		/// When disabled, the body holds disabledReason and selectionName is ignored. Otherwise it
		/// reads "Selection is currently &lt;bold name&gt; oriented". Enabled is read at build
		/// time, and the result is cached by the caller.
		/// </summary>
		private string GenerateTooltipText(string selectionName, string disabledReason)
		{
			StringBuilder statText = new StringBuilder();
			TooltipData.AppendHeaderText(statText, "Change Widget's selection Mode");
			TooltipData.AppendNewLine(statText);
			TooltipData.AppendNewLine(statText);
			TooltipData.AppendBodyStart(statText);
	
			if (!Enabled)
			{
				statText.Append(disabledReason);
			}
			else
			{
				statText.Append("Selection is currently ");
				TooltipData.AppendBold(statText, selectionName);
				statText.Append(" oriented");
			}

			TooltipData.AppendBodyEnd(statText);
			
			return statText.ToString();
		}

		private void UpdateTooltipText()
		{
			if (!Enabled)
			{
				// SetElement clears Enabled only for chart elements, and this cast relies on that.
				ChartView chartElement = (_element as ChartContainer).Chart as ChartView;
				// The 3D case is checked before dummy data. A disabled chart that is neither keeps
				// its previous tooltip.
				if (chartElement.Is3d)
				{
					if (_no3dsupportTooltipText == null)
					{
						_no3dsupportTooltipText = GenerateTooltipText("Formatting", "3D Charts does not support Data Selection");
					}

					Tooltip = new TooltipData(_no3dsupportTooltipText);
				}
				else if ((chartElement.Document as LanveRel.InformationSharing.Documents.ChartDocument).IsDummyData)
				{
					if (_noDataTooltipText == null)
					{
						_noDataTooltipText = GenerateTooltipText("Formatting", "You must add data to the widget before applying Data Selection");
					}

					Tooltip = new TooltipData(_noDataTooltipText);
				}
			}
			else
			{
				// Checked means the selection is data-oriented; unchecked means
				// formatting-oriented.
				if (Checked)
				{
					if (_dataselectionTooltipText == null)
					{
						_dataselectionTooltipText = GenerateTooltipText("Data", null);
					}

					Tooltip = new TooltipData(_dataselectionTooltipText);
				}
				else
				{
					if (_formattingselectionTooltipText == null)
					{
						_formattingselectionTooltipText = GenerateTooltipText("Formatting", null);
					}

					Tooltip = new TooltipData(_formattingselectionTooltipText);
				}
			}
		}

		protected override void TriggerMouseEnter()
		{
			base.TriggerMouseEnter();

			if (Enabled == true)
			{
				_cursor = Cursors.Hand;
			}
			else
			{
				_cursor = Cursors.Default;
			}
		}

		protected override void SetElement(ICanvasHeaderOwner element)
		{
			base.SetElement(element);

			if (element == null)
			{
				return;
			}

			// Reset to true for each new element, so a previous chart's disabled state does not
			// carry over to a grid or other element.
			Enabled = true;
			if (_element is ChartContainer)
			{
				Enabled = ((_element as ChartContainer).Chart as ChartView).ChartDoc.DataSelection.SupportSelection;
			}
			UpdateTooltipText();
		}

		protected override void OnCheckedChanged()
		{
			base.OnCheckedChanged();

			UpdateTooltipText();
			// PrepareTooltip returns the delay through its out parameter. The rebuilt tooltip is
			// then shown, so it reflects the mode after the toggle.
			int showTooltipDelayTime = 0;
			PrepareTooltip(Tooltip, out showTooltipDelayTime);
			_owner.ShowTooltipDelayed(Tooltip, showTooltipDelayTime);
		}

		#endregion

	}
}
