/*
 * Fills a level node of the metadata tree with that level's members. Cached members are loaded at
 * once; otherwise a query wrap is handed to the base reader's ProcessQueryWrap along with the
 * callback. Some time dimensions have date-time members, and for their year, quarter, month and
 * day levels, three relative time expression nodes (first, last, last available previous) are
 * added ahead of the members. The key given at construction identifies the reader as a dictionary
 * element, so subclasses can register under their own key while sharing QueryLevel and
 * LoadMembers.
 */
using System;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.IntelliAppServices.Data.Time;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
    public class LevelDataReader : MembersAbstractReader, IDataReader, IDictionaryElement
    {
        public const string _Key = "DX.LevelDataReader";

        /// <summary>
        /// Value returned by Key: this class's _Key, or whatever key a subclass passes to the
        /// protected constructor.
        /// </summary>
        private string _key;

        /// <summary>
        /// Lets each subclass report its own key while keeping the shared level-loading logic.
        /// </summary>
        protected LevelDataReader(DataExplorer dexplorer, string key)
            : base(dexplorer)
        {
            _key = key;
        }

        public LevelDataReader(DataExplorer dexplorer)
            : this(dexplorer, _Key)
        {
        }

        #region MemberAbstractReader Members

        protected override void LoadMembers(MemberReadOnlyCollection members, CustomTreeNode parent, ILevel level)
        {
            // The time shortcuts apply only when the node being filled sits directly under a
            // dimension node whose dimension is a time dimension with date-time members. In every
            // other case, only the members are loaded.
            DimensionNode dimNode = parent.Parent as DimensionNode;
            if (dimNode != null && dimNode.Dimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension && (dimNode.Dimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension).HasDateTimeMembers)
            {
                // Each recognised time level adds three expression nodes built on the same
                // dimension at the matching granularity. For example, a Time_Months level yields
                // first, last and last-available-previous month nodes. Any other level type adds
                // nothing here.
                switch (level.LevelType)
                {
                    case LevelTypes.Time_Years:
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateFirst(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Year)));
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateLast(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Year)));
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateLastAvailablePrevious(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Year)));
                        break;
                    case LevelTypes.Time_Quarters:
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateFirst(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Quarter)));
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateLast(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Quarter)));
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateLastAvailablePrevious(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Quarter)));
                        break;
                    case LevelTypes.Time_Months:
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateFirst(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Month)));
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateLast(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Month)));
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateLastAvailablePrevious(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Month)));
                        break;
                    case LevelTypes.Time_Days:
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateFirst(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Day)));
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateLast(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Day)));
                        parent.Nodes.Add(new TimeExpressionNode(dimNode, ExpressionFactory.CreateLastAvailablePrevious(level.ParentDimension, LanveRel.IntelliAppServices.iMenu.SimpleTimeFilterMenu.TimeLevels.Day)));
                        break;
                    default:
                        break;

                }
            }

            // Members are added after any time expression nodes, so those shortcuts appear first
            // among the children.
            base.LoadMembers(members, parent, level);
        }

        /// <summary>
        /// On the cached path, members are loaded synchronously between BeginUpdate and EndUpdate,
        /// and the callback is not passed on. An uncached level instead goes through a
        /// LevelQueryWrap, processed by ProcessQueryWrap together with the callback.
        /// </summary>
        protected void QueryLevel(CustomTreeNode parent, ILevel level, EventHandler callback)
        {
            if (level.HasCachedMembers)
            {
                _dexplorer.Tree.BeginUpdate();
                LoadMembers(level.Members, parent, level);
                _dexplorer.Tree.EndUpdate();
            }
            else
            {
                ProcessQueryWrap(parent, new LevelQueryWrap(_dexplorer.Env, level), callback);
            }
        }

        #endregion MemberAbstractReader Members

        #region IDataReader Members

        /// <summary>
        /// True because an uncached level is filled through a query rather than before CreateNodes
        /// returns.
        /// </summary>
        public bool Asynch
        {
            get { return true; }
        }

        /// <summary>
        /// Requires a LevelNode and reads its level. Subclasses override this to pick a different
        /// level for their own node types.
        /// </summary>
        public virtual void CreateNodes(CustomTreeNode parent, EventHandler callback)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            TypeErrorException.CheckType<LevelNode>(parent);
            ILevel level = (parent as LevelNode).Level;
            QueryLevel(parent, level, callback);
        }

        #endregion IDataReader Members

        #region IDictionaryElement Members

        /// <summary>
        /// Returns the key chosen at construction.
        /// </summary>
        public object Key
        {
            get { return _key; }
        }

        #endregion IDictionaryElement Members
    }
}
