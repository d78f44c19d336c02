using System;
using System.Data;
using System.Linq;
using System.Web;

namespace ValvaRo.Repository
{
	/// <summary>
	/// Checks the database connection and reads the application record.
	/// </summary>
	public class RepositoryValidator<TManager> : BaseRepository<psm_app, TManager> where TManager : ObjectContextManager<PrismEntities>
	{
		/// <summary>
		/// Returns true only if the connection is open, opening it when needed. On failure,
		/// sourceMessage holds the exception message, plus the inner message after ", ".
		/// </summary>
		public bool CheckRepositoryConnection(out string sourceMessage)
		{
			sourceMessage = string.Empty;
			try
			{
				if (ObjectContext.Connection.State != ConnectionState.Open)
					ObjectContext.Connection.Open();
				if (ObjectContext.Connection.State == ConnectionState.Open)
					return true;
			}
			catch (Exception ex)
			{
				sourceMessage = ex.Message;
				if (ex.InnerException != null)
				{
					sourceMessage += ", ";
					sourceMessage += ex.InnerException.Message;
				}
			}

			return false;
		}

		public psm_app GetCurrent()
		{
			// The first application row, or null when the table is empty.
			return ObjectContext.psm_app.FirstOrDefault();
		}
	}
}
