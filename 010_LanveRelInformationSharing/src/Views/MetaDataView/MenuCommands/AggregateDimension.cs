/*
 * Menu entry that hosts an aggregation submenu for a dimension and names each calculated member
 * the submenu creates. Update rebuilds the sub-items as an AggregateDimensionMenu and hands it
 * HandleAggregationCreated as the callback. That handler opens a modal RenameView seeded with the
 * member's caption, with BeforeApplied as the validation callback. On OK, the member gets the
 * typed caption and a regenerated unique name, and is written to the metadata cache.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Drawing = System.Drawing;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    public class AggregateDimension : CustomTreeMenuItem
    {
        public const string _Caption = "Aggregate";
        public new const string _Key = "DX_Menu_AggregateDimension";
        private Environment _env;
        private CalculatedMember _editedMember;
        private DataExplorer _dataExplorer;

        internal AggregateDimension(Environment env, DataExplorer dataExplorer)
            : base(_Caption, null, _Key)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(dataExplorer, "dataExplorer");

            _env = env;
            _dataExplorer = dataExplorer;
        }

        public void Update(IDimension dimension)
        {
            // Clearing first means a null dimension leaves the menu with no sub-items.
            Items.Clear();

            if (dimension == null)
                return;

            Items = new AggregateDimensionMenu(dimension, _env, HandleAggregationCreated);
        }

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
        }

        void HandleAggregationCreated(CalculatedMember calcMember)
        {
            if (calcMember == null)
                return;

            // Kept in a field so that BeforeApplied, called from inside the dialog, knows which
            // member is being named; the field stays set after the dialog closes.
            _editedMember = calcMember;

            string currName = calcMember.Caption;
            string rename = "Assign a name for the newly created Aggregation:";
            string viewTitle = "Add new Aggregation";

            PrismDialogResultArgs result = _env.FrameManager.ShowFloatingModal(typeof(RenameView.RenameView),
            new RenameViewArgs(currName, rename, viewTitle, BeforeApplied));

            if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // The first return value of the dialog is the new caption. The unique name is
                // recomputed from the renamed member before the cache update.
                _editedMember.Caption = (string)((object[])result.ReturnValues)[0];
                _editedMember.UniqueName = CMTools.GetUniqueId(_editedMember);
                MetadataCache.Instance.UpdateCalculatedMember(_editedMember);
            }
        }

        private void BeforeApplied(RenameView.RenameView sender, BeforeAppliedArgs e)
        {
            if (_editedMember == null)
                return;

            CachedObjects cache = MetadataCache.Instance.GetWrappedCalculatedMeasures(_editedMember.ParentDimension);
            // A clash is a cached calculated measure of the same parent dimension whose caption
            // matches case-insensitively and whose Key differs from the member's UniqueID. For
            // example, typing "total" when another measure is cached as "Total" cancels the
            // rename.
            IEnumerable<CachedObjectWrap> result = cache.Where(member =>
                member.Caption.Equals(e.NewCaption, System.StringComparison.OrdinalIgnoreCase)
                && !_editedMember.UniqueID.Equals(member.Key));

            if (result.Count() > 0)
            {
                e.Cancel = true;
                e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + " Already exists in repository" + "</b>";
            }
        }
    }
}
