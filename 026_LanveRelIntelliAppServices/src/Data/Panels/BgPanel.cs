/*
 * Filter panel that converts its set items into a BG-type WidgetPanel captioned "Filters", with no
 * item-count limits.
 */
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace LanveRel.IntelliAppServices.Data.Panels
{
	/// <summary>
	/// Background panel clas.
	/// </summary>
	public class BgPanel : SetsPanel
	{
		#region Constants
		
		/// <summary>
		/// Passed as the panel name to the base constructor.
		/// </summary>
		public const string Name = "BG";

		#endregion Constants

		#region CTOR

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="host"></param>
		public BgPanel(WidgetData host) : base(host, BgPanel.Name, null, null)
		{
		}

		#endregion CTOR

		#region Methods

		public override WidgetPanel oGetOldPanelInstace()
		{
			WidgetPanel panel = new WidgetPanel(PanelType.BG);
			panel.HeaderCaption = "Filters";

			// Copies each item's Set in panel order, reading every item as a SetItem.
			for(int i=0;i<this.Count;i++)
			{
				panel.Sets.Add((this[i] as SetItem).Set);
			}

			return panel;
		}

		#endregion Methods
		
	}
}
