/*
 * Specializes TotalCommand for averages. Both base-chained constructors set the aggregation type
 * to Avg and the row title to "Average", so ExecutionBody creates or removes an average row on the
 * chosen set.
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
	[CommandSettings("TotalAverage", true, true)]
	public class TotalAverageCommand : TotalCommand
	{
		#region Constructors
		public TotalAverageCommand(IContext document) : base(document) {
          aggType = AggregationTypes.Avg;
          title = "Average";
        }

        /// <summary>
        /// Clone uses this constructor so that a copy keeps the same add-or-remove State. The
        /// object[] constructor leaves State at its default.
        /// </summary>
        public TotalAverageCommand(IContext document, bool state) : this( document ) {
		  State = state;
        }

        public TotalAverageCommand(IContext document, object[] args)
			: base(document, args) {
          aggType = AggregationTypes.Avg;
          title = "Average";
		}
		#endregion	
		#region Executors
        
		/// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone()
		{
			return new TotalAverageCommand(this._document, State);
		}
		
		#endregion
    }
}
