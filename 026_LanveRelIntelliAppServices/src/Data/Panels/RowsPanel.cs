/*
 * Row panel that converts its set items into a Rows-type WidgetPanel, copying each item's set in
 * order.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace LanveRel.IntelliAppServices.Data.Panels
{
	/// <summary>
	/// Rows panel.
	/// </summary>
	public class RowsPanel : SetsPanel
	{
		#region Constants
		
		public const string Name = "ROWS";

		#endregion Constants

		#region Constructors

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="host"></param>
		public RowsPanel(WidgetData host) : this(host, RowsPanel.Name, null, null)
		{
		}

		/// <summary>
		/// ListPanel calls this with the rows name and both limits at 1.
		/// </summary>
		public RowsPanel(WidgetData host, string name, int? minItems, int? maxItems) : base(host, name, minItems, maxItems)
		{
		}
		
		#endregion Constructors

		public override WidgetPanel oGetOldPanelInstace()
		{
			WidgetPanel panel = new WidgetPanel(PanelType.Rows);
			panel.HeaderCaption = "Rows";
			// Only a MaxItems of 1 or less turns multi-element acceptance off; no maximum leaves
			// it on.
			panel.AcceptMultiElements = !this.MaxItems.HasValue || this.MaxItems.Value > 1;
			panel.IsSingleDimension = this.IsSingleDimension;

			for(int i=0;i<this.Count;i++)
			{
				// Each item is read as a SetItem.
				panel.Sets.Add((this[i] as SetItem).Set);
			}

			return panel;
		}
	}
}
