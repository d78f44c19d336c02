/*
 * Turns a drag of selected dimensions into a SetCollection that holds one all-members set per
 * dimension, in the order the filter's generated selection enumerates them. Execute returns null
 * when the selection is not an IEnumerable<IDimension>, so other kinds of selection produce
 * nothing to drop.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
    /// <summary>Drag all the selected dimensions as sets of all their members</summary>
    public class DragAllDimensions : CommandBase
    {
        /// <summary>Constant key of the command for execution management</summary>
        public new const string _Key = "DX.DragCommands.DragAllDimensions";
        private Environment _env;

        internal DragAllDimensions(Environment env)
            : base(_Key)
        {
            // A null environment fails construction immediately.
            if (env == null)
                throw Exceptions.NullReference("env");

            Caption = "Drag All Dimensions";
            _env = env;
        }

        /// <summary>Executes the specified filter.</summary>
        /// <param name="filter">The filter.</param>
        public override object Execute(ISelectionFilter filter)
        {
            if (!(filter.GeneratedSelection is IEnumerable<IDimension>))
                return null;

            // An empty selection yields an empty collection, not null.
            SetCollection sets = new SetCollection();
            foreach (IDimension d in (filter.GeneratedSelection as IEnumerable<IDimension>))
            {
                sets.Add(SetTools.CreateAllMembersSet(d));
            }
            return sets;
        }
    }
}
