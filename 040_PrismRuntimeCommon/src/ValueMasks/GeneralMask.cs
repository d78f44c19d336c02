using System.Globalization;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// Class to handle the special case 'General' number mask. 
	/// 
	/// This mask is saved when the user has used a different number mask, and then
	/// decides to return to the original value, which is without any number masks.
	/// </summary>
	public class GeneralMask : CultureValueMask
	{
		public const string CAPTION = "General";
		
		#region Constructors

		public GeneralMask(CultureInfo cultureInfo) : base(cultureInfo)
		{
			category = MaskCategory.General;
		}

		public GeneralMask() : this(Prism.Runtime.Base.CommonConstants.ExecutionCulture.Clone() as CultureInfo)
		{
			category = MaskCategory.General;
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Always returns the value given as parameter.  	
		/// No format is being applied to this value as this is the 
		/// general value mask.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public override string GetValue(string value)
		{
			return value;
		}

		/// <summary>
		/// Hides the base Category with the same value the constructors set.
		/// </summary>
		public MaskCategory Category
		{
			get { return MaskCategory.General; }
		}

		public override string Caption
		{
			get { return CAPTION; }
			// The base setter does nothing, so the caption stays "General".
			set { base.Caption = value;}
		}
		#endregion

		public override object Clone()
		{
			// The clone shares the same CultureInfo instance.
			return new GeneralMask(this.cultureInfo);
		}
	}
}
