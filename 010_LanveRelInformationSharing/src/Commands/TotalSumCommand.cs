/*
 * Specializes TotalCommand for sums. Both base-chained constructors set the aggregation type to
 * Sum and the row title to "Total", and they set SupportUI again on top of the base constructor's
 * setting.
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
	[CommandSettings("TotalSum", true, true)]
	public class TotalSumCommand : TotalCommand
	{
		#region Constructors
		public TotalSumCommand(IContext document) : base(document) {
          aggType = AggregationTypes.Sum;
          title = "Total";
		  SupportUI = true;
        }

        /// <summary>
        /// Chains to the first constructor for the type, title and UI flag, then sets State. Clone
        /// uses it to keep State in the copy.
        /// </summary>
        public TotalSumCommand(IContext document, bool state) : this( document ) {
		  State = state;
        }

        public TotalSumCommand(IContext document, object[] args)
			: base(document, args) {
          aggType = AggregationTypes.Sum;
          title = "Total";
		  SupportUI = true;
		}
		#endregion	
		#region Executors
        
		/// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone()
		{
			return new TotalSumCommand( this._document, State );
		}
		
		#endregion
    }
}
