using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.IntelliAppServices.Data.Panels.Items
{
	public class MeasureItem : DataPanelItem
	{
		#region Constructors

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="host"></param>
		public MeasureItem(DataPanel host) : base(host,"D")
		{
		}

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="host"></param>
		/// <param name="measure"></param>
		public MeasureItem(DataPanel host, IMember measure) : base(host, measure)
		{
		}
		
		#endregion Constructors

		#region Properties

		/// <summary>
		/// returns assigned measure
		/// </summary> 
		public IMember Measure
		{
			// Null when the assignable is not an IMember.
			get { return this.Assignable as IMember; }
		}

		public override string Description
		{
			// Measures never show a description.
			get { return string.Empty; }
		}

		#endregion Properties
	}
}
