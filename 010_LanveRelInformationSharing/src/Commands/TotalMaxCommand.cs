/*
 * Specializes TotalCommand for maximums. Both base-chained constructors set the aggregation type
 * to Max and the row title to "Maximum", which ExecutionBody uses to add or remove the row.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.GridServices;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("TotalMax", true, true)]
	public class TotalMaxCommand : TotalCommand
	{
		#region Constructors
		public TotalMaxCommand(IContext document) : base(document) {
          aggType = AggregationTypes.Max;
          title = "Maximum";
        }

        /// <summary>
        /// Chains to the first constructor for the type and title, then sets State. Clone uses it
        /// so a copy adds or removes the same way.
        /// </summary>
        public TotalMaxCommand(IContext document, bool state) : this( document ) {
		  State = state;
        }

        public TotalMaxCommand(IContext document, object[] args)
			: base(document, args) {
          aggType = AggregationTypes.Max;
          title = "Maximum";
		}
		#endregion	
		#region Executors
        
		/// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone()
		{
			return new TotalMaxCommand(this._document, State);
		}
		
		#endregion
    }
}
