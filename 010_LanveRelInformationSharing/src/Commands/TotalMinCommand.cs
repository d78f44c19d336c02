/*
 * Specializes TotalCommand for minimums. Both base-chained constructors set the aggregation type
 * to Min and the row title to "Minimum", which ExecutionBody uses to add the row or to find an
 * existing Min calculation to remove.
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
	/// <summary>
	///Performs a minimum aggregate 
	/// </summary>
	[CommandSettings("TotalMin", true, true)]
	public class TotalMinCommand : TotalCommand
	{
		#region Constructors
		public TotalMinCommand(IContext document) : base(document) {
		  aggType = AggregationTypes.Min;
          title = "Minimum";
        }

        /// <summary>
        /// Chains to the first constructor for the type and title, then sets State. Clone uses it
        /// so the copy keeps the same add-or-remove choice.
        /// </summary>
        public TotalMinCommand(IContext document, bool state) : this( document ) {
		  State = state;
        }

        public TotalMinCommand(IContext document, object[] args)
			: base(document, args) {
          aggType = AggregationTypes.Min;
          title = "Minimum";
		}
		#endregion	
		#region Executors
        
		/// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone()
		{
			return new TotalMinCommand(this._document, State);
		}
		
		#endregion
    }
}
