using System.Linq;
using System.Collections.Generic;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace LanveRel.IntelliAppServices.Data.Panels
{
	/// <summary>
	/// Items panel, used to enable selection from all possible sets, similar to filters.
	/// </summary>
	public class ListPanel : RowsPanel
	{
		#region CTOR

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="host"></param>
		public ListPanel(WidgetData host) : base(host, RowsPanel.Name, 1, 1)
		{
			// The list panel reuses the ROWS name and is limited to exactly one item.
			this.IsSingleDimension = true;
		}

		#endregion CTOR

		public override WidgetPanel oGetOldPanelInstace()
		{
			WidgetPanel panel = new WidgetPanel(PanelType.Rows);
			panel.HeaderCaption = "Items";
			// With MaxItems fixed at 1 by the constructor, this is always false.
			panel.AcceptMultiElements = !this.MaxItems.HasValue || this.MaxItems.Value > 1;
			panel.IsSingleDimension = true;

			SetCollection setsToUnion;
			Dictionary<IDimension, SetCollection> setsByDimension = new Dictionary<IDimension, SetCollection>();

			// create a split by dimension collection for each dimension
			for(int i=0;i<this.Count;i++)
			{
				// Sets are grouped by dimension, so the old format receives at most one set for
				// each dimension.
				if(!setsByDimension.TryGetValue(this[i].Dimensionality, out setsToUnion))
				{
					setsToUnion = new SetCollection();
					setsByDimension.Add(this[i].Dimensionality, setsToUnion);
				}

				setsToUnion.Add((this[i] as SetItem).Set);
			}

			// iterate all dimensions
			foreach(var di in setsByDimension)
			{
				// special case: only one set for the dim
				if( di.Value.Count == 1)
				{
					panel.AddSet(di.Value[0]);
				}
				// case many sets that need to be united
				else
				{
					panel.AddSet(Prism.Libraries.QuestionComposition.Data.Sets.Set.CreateCustomUnionSet(di.Value));
				}
			}

			return panel;
		}

		public override DataPanelItem CreateItem(IAssignable assignable)
		{
			SetItem item = base.CreateItem(assignable) as SetItem;

			return item;
		}
	}
}
