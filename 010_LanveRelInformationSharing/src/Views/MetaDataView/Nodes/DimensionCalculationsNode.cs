namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class DimensionCalculationsNode : RepositoryFilterNode, IDataExplorerNode
    {
        /// <summary>
        /// Appended to the dimension's unique name to form the node key, so each dimension gets one
        /// calculations node. For example "[Time]" becomes "[Time]\Calculations".
        /// </summary>
        private const string _KeyPostfix = @"\Calculations";
        /// <summary>
        /// The full type name of CalculatedMember, passed as the "ObjectType" filter value so this
        /// node lists only calculated members.
        /// </summary>
        internal static readonly string _ObjectType = typeof(Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember).ToString();
        /// <summary>
        /// Both captions are loaded from resources on first use and then kept for the rest of the
        /// process. A null field means the caption has not been loaded yet.
        /// </summary>
        private static string _calcMeasuresCaption = null;
        private static string _calcMemebersCaption = null;

        /// <summary>
        /// The parent must have a Dimension with a ParentDataSource. Otherwise the key, caption and
        /// filter data below cannot be built.
        /// </summary>
        internal DimensionCalculationsNode(DimensionNode parent) :
            base(GetCaption(parent.Dimension), GetKey(parent.Dimension))
        {
            // This key must match CalculationsSelectionFilter._Key, or the calculations context
            // menu will not be used for this node.
            SelectionFilter = "DX.Filters.CalculationsFilter";
            FilterData.Add("ObjectType", _ObjectType);
            // Filtering on data source and dimension keeps calculations from other cubes and other
            // dimensions out of this node.
            FilterData.Add("DataSourceDID", parent.Dimension.ParentDataSource.Tag);
            FilterData.Add("Dimensionality", parent.Dimension.UniqueName);
        }

        /// <summary>
        /// Localizable name for the calculated measures node
        /// </summary>
        public static string CalcMeasuresCaption
        {
            get
            {
                // The check is not locked, so two threads may both load the caption. Both get the
                // same resource string, so this does no harm.
                if (_calcMeasuresCaption == null)
                {
                    _calcMeasuresCaption = Prism.Runtime.Common.Resources.ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.DataeXplorer", "CalculatedMeasures.Caption");
                }
                return _calcMeasuresCaption;
            }
        }

        /// <summary>
        /// Localizable name for the calculated members node
        /// </summary>
        public static string CalcMembersCaption
        {
            get
            {
                if (_calcMemebersCaption == null)
                {
                    _calcMemebersCaption = Prism.Runtime.Common.Resources.ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.DataeXplorer", "CalculatedMembers.Caption");
                }
                return _calcMemebersCaption;
            }
        }

        /// <summary>
        /// Returns the caption used when creating a node for the specified parent dimension. 
        /// </summary>
        /// <param name="parentDim">The parent dimension.</param>
        /// <returns>The caption the node should have.</returns>
        public static string GetCaption(Prism.Libraries.QuestionComposition.Data.IDimension parentDim)
        {
            if (parentDim == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parentDim");
            }
            string caption = string.Empty;
            // Measures dimensions show a "calculated measures" caption. Every other dimension type
            // shows "calculated members".
            if (parentDim.DimensionType == Prism.Libraries.QuestionComposition.Data.DimensionTypes.Measure)
            {
                caption = CalcMeasuresCaption;
            }
            else
            {
                caption = CalcMembersCaption;
            }
            return caption;
        }

        /// <summary>
        /// Returns the key of the node for the specified parent dimension. 
        /// </summary>
        /// <param name="parentDim">The parent dimension.</param>
        /// <returns>The key the node should have.</returns>
        public static string GetKey(Prism.Libraries.QuestionComposition.Data.IDimension parentDim)
        {
            if (parentDim == null)
            {
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parentDim");
            }
            return parentDim.UniqueName + _KeyPostfix;
        }

        /// <summary>
        /// The parent dimension
        /// </summary>
        public Prism.Libraries.QuestionComposition.Data.IDimension Dimension
        {
            get
            {
                // This assumes the node is still attached under a DimensionNode. A detached node
                // or a different parent type throws NullReferenceException here.
                return (Parent as DimensionNode).Dimension;
            }
        }

        /// <summary>
        /// Checks descendants whether their member is the same as the parameter
        /// and updates them
        /// </summary>
        /// <param name="m">Updated member</param>
        internal void UpdateMember(Prism.Libraries.QuestionComposition.Data.IMember m)
        {
            // Returns early if the node has no children, for example before it has been expanded.
            if (!HasNodes)
            {
                return;
            }
			for (int i = 0; i < this.Nodes.Count; i++)
			{
				// Only children that implement IMemberNode receive the update. Other kinds of
				// child nodes are skipped.
				if (Nodes[i] is IMemberNode)
				{
					(Nodes[i] as IMemberNode).UpdateMember(m);
				}
			}
        }
    }
}
