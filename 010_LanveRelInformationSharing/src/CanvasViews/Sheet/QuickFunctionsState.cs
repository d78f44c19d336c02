/*
 * Plain mutable holder for quick-function state: the current measures, dimension, data source key
 * and query, plus a callback that receives measures together with the calculated members generated
 * for them. It holds no logic; callers set and read each value through its property.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public class QuickFunctionsState
	{
		/// <summary>
		/// The callback gets both the measures and the new calculated members, so a receiver can
		/// match functions to the measures they came from.
		/// </summary>
		public delegate void NewQuickFunctionGenerated(IMember[] measures, CalculatedMember[] quickFunctions);

		private NewQuickFunctionGenerated newlyGeneratedFunctionBallback;

		private IMember[] currentMeasures;
		/// <summary>
		/// Unlike the other fields, the key starts as an empty string and not null.
		/// </summary>
		private string dataSourceKey = string.Empty;
		private Query query;
        private IDimension currentDimension;

		#region Properties

		public NewQuickFunctionGenerated NewlyGeneratedFunctionCallback
		{
			get { return newlyGeneratedFunctionBallback; }
			set { newlyGeneratedFunctionBallback = value; }
		}

		public IMember[] CurrentMeasures
		{
			get { return currentMeasures; }
			set { currentMeasures = value; }
		}

        public IDimension CurrentDimension
        {
            get { return currentDimension; }
            set { currentDimension = value; }
        }

		public string DataSourceKey
		{
			get { return dataSourceKey; }
			set { dataSourceKey = value; }
		}

		public Query Query
		{
			get { return query; }
			set { query = value; }
		}
		#endregion
	}
}
