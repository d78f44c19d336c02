/*
 * Describes a drop-view statement by view name and optional schema name, both read-only.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	/// <summary>
	/// Represents Drop View clause. 
	/// </summary>
	internal class SqlDropView : ISqlDropView
	{
		private string viewName;
		private string schemaName;

		public SqlDropView(string viewName, string schemaName)
		{
			// A null view name throws ArgumentNullException; a null schema name is stored as is.
			if (viewName == null)
				throw new ArgumentNullException("viewName");
			this.viewName = viewName;
			this.schemaName = schemaName;
		}

		public string ViewName
		{
			get { return viewName; }
		}

		public string SchemaName
		{
			get { return schemaName; }
		}
	}
}
