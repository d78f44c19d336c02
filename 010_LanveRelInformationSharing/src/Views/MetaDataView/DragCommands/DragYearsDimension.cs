/*
 * Produces one all-members set of the years dimension when a time-hierarchies selection filter is
 * dragged. Execute accepts only a TimeHierarchiesSelectionFilter with a non-null generated
 * selection and returns null otherwise. The set is built from the filter's YearsDimension, not
 * from the selection itself.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
    /// <summary>Drag years dimension from a hierarchies selection filter</summary>
    public class DragYearsDimension : CommandBase
    {
        /// <summary>Constant key of the command for execution management</summary>
        public new const string _Key = "DX.DragCommands.DragYearsDimension";
        private Environment _env;

        internal DragYearsDimension(Environment env)
            : base(_Key)
        {
            if (env == null)
                throw Exceptions.NullReference("env");

            Caption = "Drag Years";
            _env = env;
        }

        /// <summary>Executes the specified filter.</summary>
        /// <param name="filter">The filter.</param>
        public override object Execute(ISelectionFilter filter)
        {
            if (!(filter is TimeHierarchiesSelectionFilter))
                return null;

            // The selection's content is never read; it is only checked for null, which gates the
            // drag.
            if (filter.GeneratedSelection == null)
                return null;

            IDimension yearsDimension = (filter as TimeHierarchiesSelectionFilter).YearsDimension;

            return SetTools.CreateAllMembersSet(yearsDimension);
        }
    }
}
