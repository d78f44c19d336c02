/*
 * Sets the display text and colour of a members combo box. With nothing selected, it shows the
 * first case that applies: a red query error, a no-data message, an empty-set message, the set
 * caption for a whole dimension, or the short dimension caption. With a selection, it joins the
 * first and last selected item texts.
 */
using System.Text;
using LanveRel.Visualization.Widgets;
using LanveRel.InformationSourceManager.Tools;
using IModel = Prism.Libraries.QuestionComposition.Data.IMetadataElement;
using Time = Prism.Libraries.QuestionComposition.Data.Time;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.InformationSourceManager;
using vg = LanveRel.Visualization.Widgets;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Drawing;
using System.Drawing;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class MembersComboViewImplemetnation : DefaultComboVI
    {

        public MembersComboViewImplemetnation(MembersComboBoxView parentView)
			: base(parentView)
		{
		}
		#region InteractiveWidgetView Members

		public override void RefreshSelection()
		{
			string t = null;
			// Colour is reset to Color.Empty on each refresh, so red or dark text from an earlier
			// state does not carry over.
			ForeColor = Color.Empty;

			if(_parentCombo.SelectedItems.IsEmpty)
			{
				var doc = _parentView.ParentDocument as MembersComboBoxDocument;
				if(doc.InQueryErrorState)
				{
                    t = "Error in Query.";
					ForeColor = Color.Red;
				}
				else if(doc.Set == null ||	doc.Set.Dimensionality == null)
				{
					t = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.ComboWidget", "NoData");
					ForeColor = CColors.ControlDarkDark;				
				}
				else if(doc.Set.Members != null && !doc.Set.Members.Parameters["Members Of The Same Dimension"].IsAssigned)
				{
					t = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.ComboWidget", "EmptySet");
				}
				else if(doc.Set.IsDimension)
				{
					t = doc.Set.Caption;
				}
				else
				{
                    t = MetadataCaptions.ResolveShortDimensionCaption(doc.Set.Dimensionality);
				}
			}
			else
			{
				// One selection gives "A", two give "A,B", and three or more give "A,…,C", showing
				// only the first and last items.
				StringBuilder buff = new StringBuilder();
				buff.Append(_parentCombo.SelectedItems[0].Text);
				if(_parentCombo.SelectedItems.Count > 1)
				{
					buff.Append(",");
					if(_parentCombo.SelectedItems.Count > 2)
					{
						buff.Append("…,");
					}
						buff.Append(_parentCombo.SelectedItems[_parentCombo.SelectedItems.Count - 1].Text);
				}
				t = buff.ToString();
			}

			Text = t;
		}

		#endregion

    }
}
