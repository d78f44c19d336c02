/*
 * Represents the "Sets" folder under a dimension node in the metadata tree as a repository filter
 * node. The constructor gets its caption from a lazily loaded localized resource and its key from
 * the parent dimension's unique name. It records the object type, data source tag and dimension
 * unique name in FilterData, and routes selection to the "DX.Filters.SetsFilter" filter. Member
 * updates are passed down only to child set nodes.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class DimensionSetsNode : RepositoryFilterNode, IDataExplorerNode
    {
        /// <summary>
        /// Appended to the dimension unique name to form the key, so a dimension named "[Product]"
        /// gives the key "[Product]\Sets".
        /// </summary>
        private const string _KeyPostfix = @"\Sets";
        /// <summary>
        /// The full type name of Set, produced by ToString and stored as the ObjectType filter
        /// value.
        /// </summary>
        internal static readonly string _ObjectType = typeof(Prism.Libraries.QuestionComposition.Data.Sets.Set).ToString();
        private static string _caption = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent node</param>
        internal DimensionSetsNode(DimensionNode parent) : 
            base(NodeCaption, GetKey(parent.Dimension))
        {
            // The three entries pair the set object type with this dimension's data source tag and
            // unique name.
            FilterData.Add("ObjectType", _ObjectType);
            FilterData.Add("DataSourceDID", parent.Dimension.ParentDataSource.Tag);
            FilterData.Add("Dimensionality", parent.Dimension.UniqueName);
            SelectionFilter = "DX.Filters.SetsFilter";
        }

        /// <summary>
        /// Localizable node caption
        /// </summary>
        public static string NodeCaption
        {
            get
            {
                // The static field is filled on the first read, and every later node reuses that
                // string for the rest of the process.
                if (_caption == null)
                {
                    _caption = Prism.Runtime.Common.Resources.ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.DataeXplorer", "Sets.Caption");
                }
                return _caption;
            }
        }

        /// <summary>
        /// Returns the key the node should have
        /// </summary>
        public static string GetKey(Prism.Libraries.QuestionComposition.Data.IDimension parentDim)
        {
            if (parentDim == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parentDim");
            }
            return parentDim.UniqueName + _KeyPostfix;
        }

        /// <summary>
        /// Checks descendants whether their member is the same as the parameter
        /// and updates them
        /// </summary>
        /// <param name="m">Updated member</param>
        internal void UpdateMember(Prism.Libraries.QuestionComposition.Data.IMember m)
        {
            if (!HasNodes)
            {
                return;
            }
			for (int i = 0; i < this.Nodes.Count; i++)
			{
				// Children that are not SetNode instances are skipped, so only set nodes receive
				// the updated member.
				if (Nodes[i] is SetNode)
				{
					(Nodes[i] as SetNode).UpdateMember(m);
				}
			}
        }
    }
}
