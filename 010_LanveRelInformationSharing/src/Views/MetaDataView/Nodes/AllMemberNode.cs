/*
 * Builds the tree node for a dimension's "all" member and works out the caption shown for it.
 * Cases are tried in order and the first match wins. An OLAP connection keeps the member's own
 * caption. A timestamp dimension, or one whose last level is a known time level, gets "All " plus
 * a resource prefix. An Abacus data source whose dimension name starts with its table name shows
 * the column name. Anything else gets "All " plus the dimension caption.
 */
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using Dimension = LanveRel.InformationSourceManager.Abacus.Model.Dimension;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class AllMemberNode : MemberNode
    {
        internal AllMemberNode(CustomTreeNode parentNode, AllMember mem) : base(parentNode, mem)
        {
            ShowExpansionIndicator = true;
            // The tree view looks up this key in its Readers collection, as
            // RepositoryFilterNode.RefreshNodes does, and that reader's CreateNodes fills the
            // node's children when it is expanded.
            ReaderKey = "DX.AllMemberDataReader";
        }

        public static string GetAllMemberCaption(AllMember mem)
        {
            // Rejects a null member before any property access, so the chains of parent lookups
            // below can assume a member exists.
            PrismNullArgumentException.VerifyNotNull(mem, "mem");

            // This is checked first, so an OLAP dimension keeps the server's caption even if it is
            // a timestamp or time-level dimension.
            if (mem.ParentDataSource.ParentConnection.IsOlap)
            {
                return mem.Caption;
            }

            if (mem.ParentDimension.DimensionType == DimensionTypes.TimeStamp)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Timestamp;
            }

            // Only the dimension's last level is tested. For example, a dimension whose last level
            // is Time_Months skips the years and quarters checks and returns "All " followed by
            // the months prefix.
            if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Years)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Years;
            }
            if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Quarters)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Quarters;
            }
            if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Months)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Months;
            }
            if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Days)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Days;
            }
            if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Seconds)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Seconds;
            }
            if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Weeks)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Weeks;
            }
            if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Minutes)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Minutes;
            }
            if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_Hours)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Hours;
            }
            else if (mem.ParentDimension.LastLevel.LevelType == LevelTypes.Time_DaysOfWeek)
            {
                return "All " + InformationSourceManager.Dimensions.Dimensions_Resources.PREFIX_Weekdays;
            }

            // This point is reached only for non-OLAP dimensions that matched no time case, so the
            // data source document is fetched only for them.
            DataSourceDocument datasource = InformationSourceManagerDocument.GetManager().GetDataSource(mem.ParentDataSource);

            if (ProvidersService.IsAbacusProvider(datasource))
            {
                // The Abacus dimension is found by the tree dimension's caption, and the lookup
                // may yield null, which the next check allows for.
                Dimension dim = ((Dimensions)datasource.AbacusData.Dimensions)[mem.ParentDimension.Caption];

                // For example, a dimension named "SalesRegion" built on table "Sales" returns its
                // column's name instead of "All SalesRegion".
                if (dim != null && dim.Name.StartsWith(dim.Column.Table.Table.Name))
                {
                    return dim.Column.Column.Name;
                }
            }

            // This fallback covers non-Abacus sources and any Abacus dimension that is missing or
            // not named after its table.
            return "All " + mem.ParentDimension.Caption;
        }
    }
}
