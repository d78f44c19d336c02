/*
 * Abstract base for menu items that create aggregated calculated members. Its submenu offers Sum,
 * Average, Min and Max. A click asks the subclass's CreateAggregation for a new member, then Write
 * opens the rename dialog for it. BeforeApplied rejects a caption already used by another
 * calculated member of the same dimension, and ApplyRename stores the accepted name and updates
 * the metadata cache. The member being named is held in _editedMember, shared by these three
 * steps.
 */
using System;
using System.Windows.Forms;
using dos = Prism.Libraries.QuestionComposition.Data;
using doc = LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using dos_calc = Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using LanveRel.InformationSharing.Views.RenameView;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    #region Aggregate

    /// <summary>
    /// Subclasses supply only CreateAggregation; the submenu, naming dialog and cache update live
    /// here.
    /// </summary>
    public abstract class Aggregate : CustomTreeMenuItem
    {
        #region Public constants

        public const string _SumKey = "Agg.Sum";
        public const string _MaxKey = "Agg.Max";
        public const string _MinKey = "Agg.Min";
        public const string _AvgKey = "Agg.Avg";

        #endregion Public constants


        private Runtime.AES.Host.Environment _env;

        protected DataExplorer _dataExplorer;

        private PrismCustomContextMenuItems childItems;
        /// <summary>
        /// Set by Write and read by BeforeApplied and ApplyRename; it stays set after the dialog
        /// closes.
        /// </summary>
        private dos_calc.CalculatedMember _editedMember;

        #region Constructor

        /// <summary>
        /// Builds the submenu once. A label comes first, then one entry per aggregation key, each
        /// with its own click handler.
        /// </summary>
        internal Aggregate(Runtime.AES.Host.Environment env, DataExplorer dataExplorer, string key, string caption)
            : base(caption, null, key)
        {
            if (env == null)
                throw Exceptions.NullReference("env");

            _env = env;
            _dataExplorer = dataExplorer;

            childItems = new PrismCustomContextMenuItems(key, key);
            childItems.Add(new PrismLabelItem("Aggregate As"));
            childItems.Add(new PrismContextMenuItem("&Sum", _SumKey, new EventHandler(SumClicked)));
            childItems.Add(new PrismContextMenuItem("&Average", _AvgKey, new EventHandler(AverageClicked)));
            childItems.Add(new PrismContextMenuItem("Mi&n", _MinKey, new EventHandler(MinClicked)));
            childItems.Add(new PrismContextMenuItem("Ma&x", _MaxKey, new EventHandler(MaxClicked)));

            base.Items = childItems;
        }

        #endregion Constructor

        #region Framework Methods

        /// <summary>
        /// Same as the main constructor with the default caption "Create &amp;Aggregated Member".
        /// </summary>
        internal Aggregate(Runtime.AES.Host.Environment env, DataExplorer dataExplorer, string key)
            : this(env, dataExplorer, key, "Create &Aggregated Member")
        {
        }

        /// <summary>
        /// Names a freshly created member through a modal RenameView. A null member, from a
        /// subclass that could not create one, is ignored. On OK, the first element of ReturnValues
        /// is taken as the new caption.
        /// </summary>
        private void Write(dos_calc.CalculatedMember member)
        {
            if (member == null)
                return;

            _editedMember = member;

            string oldCaption = _editedMember.Caption;
            string explanation = "Assign a name for the newly created Aggregation:";
            string titleCaption = "Add new Aggregation";

            // BeforeApplied is passed to the dialog so duplicate names are rejected before the
            // dialog closes.
            PrismDialogResultArgs dialogResult = _env.FrameManager.ShowFloatingModal(typeof(RenameView.RenameView),
                new RenameViewArgs(oldCaption, explanation, titleCaption, BeforeApplied));

            if (dialogResult.DialogResult == DialogResult.OK)
                ApplyRename((string)((object[])dialogResult.ReturnValues)[0]);
        }


        /// <summary>
        /// Sets the caption first, because CMTools.GetUniqueId receives the renamed member to build
        /// the unique name; the cache is updated afterwards.
        /// </summary>
        protected void ApplyRename(string newCaption)
        {
            if (_editedMember == null)
                return;

            _editedMember.Caption = newCaption;
            _editedMember.UniqueName = CMTools.GetUniqueId(_editedMember);

            MetadataCache.Instance.UpdateCalculatedMember(_editedMember);
        }


        /// <summary>
        /// Creates teh new calculated member using the given infos
        /// </summary>
        /// <returns></returns>
        protected abstract dos_calc.CalculatedMember CreateAggregation(dos.AggregationTypes type, string captionPostfix);

        #endregion Framework Methods

        #region Overrides

        /// <summary>
        /// Disabling the item detaches the submenu, and enabling it reattaches the same childItems
        /// instance.
        /// </summary>
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;

                // remove submenu
                base.Items = null;
                if (value)
                    base.Items = childItems;
            }
        }

        /// <summary>
        /// Does nothing; work starts from the submenu's click handlers instead.
        /// </summary>
        public override void Execute(CustomTree tree, LanveRel.Visualization.CustomControls.CustomTree.ISelectionFilter filter, LanveRel.Visualization.CustomControls.CustomTree.CustomSelectedNodes selection)
        {
        }

        #region EventHandlers Implementation

        private void SumClicked(object sender, EventArgs e)
        {
            // Each handler passes its aggregation type and a caption postfix to CreateAggregation.
            Write(CreateAggregation(dos.AggregationTypes.Sum, "Sum"));
        }

        private void AverageClicked(object sender, EventArgs e)
        {
            Write(CreateAggregation(dos.AggregationTypes.Avg, "Average"));
        }



        private void MinClicked(object sender, EventArgs e)
        {
            Write(CreateAggregation(dos.AggregationTypes.Min, "Min"));
        }

        private void MaxClicked(object sender, EventArgs e)
        {
            Write(CreateAggregation(dos.AggregationTypes.Max, "Max"));
        }

        /// <summary>
        /// Compares captions ignoring case against the calculated members of the same dimension,
        /// skipping the member being named by UniqueID. For example, "Total" is refused when
        /// another member is captioned "TOTAL". The error text is bold, with illegal characters in
        /// the caption replaced.
        /// </summary>
        private void BeforeApplied(RenameView.RenameView sender, BeforeAppliedArgs e)
        {
            if (_editedMember == null)
                return;

            dos.MemberCollection members = MetadataCache.Instance.GetCalculatedMembers(_editedMember.ParentDimension);

            string newCaption = e.NewCaption.ToLower();
            for (int i = 0; i < members.Count; i++)
            {
                if (members[i].Caption.ToLower().Equals(newCaption) && !_editedMember.UniqueID.Equals(members[i].UniqueID))
                {
                    e.Cancel = true;
                    e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) +
                        " Already exists in repository" + "</b>";
                    break;
                }
            }
        }

        #endregion EventHandlers Implementation

        #endregion Overrides
    }

    #endregion Aggregate
}
