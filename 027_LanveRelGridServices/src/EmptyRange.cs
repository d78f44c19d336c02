namespace LanveRel.GridServices
{
	/// <summary>
	/// Represents an empty range.
	/// </summary>
	public class EmptyRange :
		LanveRel.GridServices.MatrixRangeBase
	{
		/// <summary>
		/// Basic constructor</summary>
		public EmptyRange()
		{
		}
		/// <summary>
		/// Gets or sets the value; returns "Empty" when no value is set		/// </summary>
		public override string Value  
		{
			get 
			{ 
				// Shows "Empty" instead of null so the placeholder always has text to draw.
				if (base.Value == null)
				{
					return "Empty";
				}
				return base.Value;
			}
			set 
			{ 
				base.Value = value; 
			}
		}
	}
}
