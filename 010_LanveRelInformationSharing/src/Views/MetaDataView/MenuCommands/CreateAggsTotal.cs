using System;

using System.Windows.Forms;

using Prism.Runtime.AES.Host;

using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Controls;

using LanveRel.Visualization.CustomControls.CustomTree;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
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

using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    /// <summary>
    /// This class is a command for use with the Belnetor Information Source Manager's Data Explorer.
    /// It enables users to create calculated measures.
    /// </summary>
    public class CreateAggsTotal : Aggregate
    {
        // Identifies the specific item on the menu. This is error free and easier
        // to edit than a hardcoded ID or some other static name
        public const string _Key = "DX_Menu_CreateAggsTotal";

        #region Constructors

        internal CreateAggsTotal(Environment env, DataExplorer dataExplorer)
            : base(env, dataExplorer, _Key, "&New")
        {
        }

        #endregion

        /// <summary>
        /// Builds a total from the descendants slicer of a calculations selection; any other
        /// selection, or a missing slicer, yields null.
        /// </summary>
        protected override CalculatedMember CreateAggregation(AggregationTypes type, string captionPostfix)
        {
            if (!(_dataExplorer.Tree.SelectionFilter is CalculationsSelectionFilter)) return null;

            DescendantsSlicer slicer = (_dataExplorer.Tree.SelectionFilter as CalculationsSelectionFilter).DescendantsSlicer;

            if (slicer == null) return null;

            // The caption is the postfix, a space, then the slicer caption; for example "Sum" and
            // "Region" give "Sum Region".
            string captionToUse = captionPostfix + " " + slicer.Caption;

            CalculatedMember member = slicer.Aggregate(type, captionToUse);

            return member;
        }
    }
}
