/*
 * Supplies fixed connection-string property names as static read-only strings; several of them
 * contain spaces, such as 'Data Source', and all are in mixed case.
 */
namespace Prism.Libraries.QuestionComposition.UalClient
{
	public abstract class ConnectionStringPropertyNames
	{
		/// <summary>
		/// A protected constructor on an abstract class means the names are reached only through
		/// the static fields.
		/// </summary>
		protected ConnectionStringPropertyNames() { }

		public static readonly string UalProvider = "UalProvider";
		public static readonly string Provider = "Provider";
		public static readonly string PersistSecurityInfo = "Persist Security Info";
		public static readonly string IntegratedSecurity = "Integrated Security";
		public static readonly string InitialCatalog = "Initial Catalog";
		public static readonly string DataSource = "Data Source";
		public static readonly string UserID = "UserID";
		public static readonly string Password = "Password";
		public static readonly string ExtendedProperties = "Extended Properties";
	}
}
