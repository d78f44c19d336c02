/*
 * Pairs a calculated member name with the name of its level and uses the member name as the
 * dictionary key, so collections of these pairs can be looked up by member name.
 */
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data;


namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	/// <summary>
	///		Stores calculation members and level names.
	/// </summary>
	internal sealed class CalculatedMemberAndLevel : IDictionaryElement
	{
		private string calculatedMemberName;
		private string calculatedMemberLevelName;


		public CalculatedMemberAndLevel (string calculatedMemberName, 
			string calculatedMemberLevelName)
		{
			this.calculatedMemberName = calculatedMemberName;
			this.calculatedMemberLevelName = calculatedMemberLevelName;
		}

		public string CalculatedMemberName
		{
			get { return this.calculatedMemberName; }
		}

		public string CalculatedMemberLevelName
		{
			get { return this.calculatedMemberLevelName; }
		}

		/// <summary>
		/// Returns the member name itself, so two pairs with the same member name share one key.
		/// </summary>
		public object Key
		{
			get { return this.CalculatedMemberName; }
		}
	}

}
