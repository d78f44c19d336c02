/*
 * Base for a menu command whose submenu turns a set supplied by the subclass into a calculated
 * measure. UpdateItems must run before the menu is shown: it enables the command only when exactly
 * one tree node is selected, and it builds a SimpleSetToValueMenu over the result of GetSet. When
 * that submenu produces a member, Execute_CalculatedMemberCreated keeps it in _currvalue and asks
 * for a name through the rename dialog. The dialog's BeforeApplied check rejects a caption already
 * used by another calculated measure of the same data source. On OK the member is stored in
 * MetadataCache.
 */
using System;

using System.Windows.Forms;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;

using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Controls;

using LanveRel.Visualization.CustomControls.CustomTree;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;


using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Views;

using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;

using LanveRel.InformationSourceManager.Controls.DimensionView;
using LanveRel.InformationSourceManager.Documents;

using LanveRel.InformationSourceManager.Cache;

using LanveRel.InformationSourceManager.Tools;

using LanveRel.InformationSourceManager.Dimensions;

using LanveRel.InformationSharing.Views.RenameView;

using Prism.Runtime.Common;

using LanveRel.IntelliAppServices.iMenu;

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// This class is a command for use with the Belnetor Information Source Manager's Data Explorer.
    /// It enables users to create calculated measures.
    /// </summary>
    public abstract class CreateCustomMeasure : CustomTreeMenuItem
    {
        protected Environment _env;
        protected DataExplorer _dataExplorer;

        protected abstract Set GetSet();

        #region Constructors

        internal CreateCustomMeasure(Environment env, DataExplorer dataExplorer, string key, string caption)
            : base(caption, null, key)
        {
            if (env == null) throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("env");

            IsFirstInGroup = false;

            _env = env;
            _dataExplorer = dataExplorer;
        }

        internal CreateCustomMeasure(Environment env, DataExplorer dataExplorer, string key)
            : this(env, dataExplorer, key, "Create Custom Measure")
        {
        }

        #endregion

        public void UpdateItems()
        {
            // The old submenu is dropped first, so every early return below leaves the command
            // without items.
            if (Items != null)
                Items = null;

            if (_dataExplorer.Tree.SelectedNodes.Count != 1)
            {
                this.Enabled = false;
                return;
            }

			this.Enabled = true;

			Set set = GetSet();

			// A null set leaves the command enabled but with no submenu.
			if (set == null)
				return;

			// The submenu's callback is the only path that saves a member; Execute below does
			// nothing.
			Items = new SimpleSetToValueMenu(set, _env, null, Execute_CalculatedMemberCreated);
        }

		/// <summary>
		/// This field is shared between the creation callback and BeforeApplied, which needs it to
		/// exclude the member itself from the duplicate check; it is not cleared after the dialog
		/// closes.
		/// </summary>
		private CalculatedMember _currvalue = null;
		private void Execute_CalculatedMemberCreated(CalculatedMember value)
		{
			_currvalue = value;
			string msg = @"Assign a name for the newly created Custom Measure:";
			string caption = "Add new Custom Measure";

			PrismDialogResultArgs res = _env.FrameManager.ShowFloatingModal(typeof(RenameView.RenameView), new RenameViewArgs(value.Caption, msg, caption, BeforeApplied));

			if (res.DialogResult == DialogResult.OK)
			{
				_currvalue.Caption = (string)res.ReturnValues[0];
				// The unique name is built from the new caption and the parent dimension, so it
				// must be computed after the caption is assigned.
				_currvalue.UniqueName = CMTools.GetUniqueId(_currvalue.Caption, _currvalue.ParentDimension);
				MetadataCache.Instance.UpdateCalculatedMember(_currvalue);
			}
		}


		
        private void BeforeApplied(RenameView.RenameView sender, BeforeAppliedArgs e)
        {
            if(_currvalue == null)
                return;

			// The data source document is fetched from the manager and cast to ApplicationDocument
			// to read its DID, which keys the cache lookup of existing calculated measures.
			DataSourceDocument doc = InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(_currvalue.ParentDataSource);
			MemberCollection colection = MetadataCache.Instance.GetCalculatedMeasures(((ApplicationDocument)doc).DID);
            string toLowerName = e.NewCaption.ToLower();

            for (int i = 0; i < colection.Count; i++)
            {
                // A case-insensitive caption match with any other measure cancels the rename and
                // shows the caption in bold, with illegal characters replaced.
                if (colection[i].Caption.ToLower().Equals(toLowerName) && !_currvalue.UniqueID.Equals(colection[i].UniqueID))
                {
                    e.Cancel = true;
                    e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + " Already exists in repository" + "</b>";

                    return;
                }
            }


        }

        #region CustomTreeMenuItem Members

        /// <summary>
        /// Does nothing; measures are created only through the submenu built in UpdateItems.
        /// </summary>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
        }

        #endregion
    }
}
