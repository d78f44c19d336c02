namespace Prism.Libraries.QuestionComposition.Metadata
{
	/// <summary>
	/// Summary description for MetaDataDeclaration.
	/// </summary>
	public class MetaDataDeclaration
	{
		#region Properties
		/// <summary>
		/// The meta data definitions.
		/// </summary>
		public MetaDataDefinitionDictionary Definitions
		{
			get
			{
				return this.definitions;
			}
		}
		#endregion Properties
		#region Construction
		public MetaDataDeclaration()
		{
			this.definitions = new MetaDataDefinitionDictionary();
		}
		#endregion Construction
		#region Member Variables
		private MetaDataDefinitionDictionary definitions;
		#endregion Member Variables
	}
}
