/*
 * Specializes TotalCommand for counts. Both base-chained constructors set the aggregation type to
 * Count and the row title to "Count", so ExecutionBody creates or finds a count row on the chosen
 * set.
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
using LanveRel.IntelliAppServices;


namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("TotalCount", true, true)]
	public class TotalCountCommand : TotalCommand
	{

		#region Constructors
		public TotalCountCommand(IContext document) : base(document) {
          aggType = AggregationTypes.Count;
          title = "Count";
        }

        /// <summary>
        /// Chains to the document-only constructor first, so the type and title are set before
        /// State. Clone relies on this constructor to keep State.
        /// </summary>
        public TotalCountCommand(IContext document, bool state) : this( document ) {
		  State = state;
        }

        public TotalCountCommand(IContext document, object[] args) : base(document, args) {
          aggType = AggregationTypes.Count;
          title = "Count";
		}
		#endregion	
		#region Executors
        
		/// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone()
		{
			return new TotalCountCommand(this._document, State);
		}
		
		#endregion
    }
}
