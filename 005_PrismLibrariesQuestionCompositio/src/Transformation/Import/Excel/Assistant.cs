namespace Prism.Libraries.QuestionComposition.Transformation.Import.Excel
{
	/// <summary>
	/// Simplifies Excel's data reading process.
	/// </summary>
	internal class Assistant
	{
		/// <summary>
		/// Returns the name it is given, with no change.
		/// </summary>
		public static string GetSheetNameFromOleDbName(string oleDbName)
		{
			return oleDbName;
		}
	}
}
