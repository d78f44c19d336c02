/*
 * Represents a spreadsheet account as a server. It stores the credentials, hands out a
 * GSpreadsheetDatabase per document name, and lists document titles by querying the account's
 * spreadsheet feed. The server does not supply a connection itself; connections come from the
 * databases it returns.
 */
using System.Collections.Generic;

using Google.GData.Client;
using Google.GData.Spreadsheets;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets
{
    public class GSpreadsheetServer : DatabaseServer
    {
        public override System.Data.IDbConnection GetPreparedConnection()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new GSpreadsheetExceptionProvider();
        }


        /// <summary>
        /// No validation is done here. Null credentials reach GSpreadsheetDatabase, which turns
        /// them into empty strings.
        /// </summary>
        public GSpreadsheetServer(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        public override IDatabase GetDatabase(string databaseName)
        {
            // No request is made here; whether the document exists is only checked when a
            // connection is opened.
            return new GSpreadsheetDatabase(databaseName, userName, password);
        }

        public override List<string> GetDatabaseNames()
        {
            try
            {
                // This service uses its own local application name rather than
                // GSpreadsheetDatabase.PROVIDER.
                string PROVIDER = "exampleCo-exampleApp-1";

                // Create a service to retrieve spreadsheets
                SpreadsheetsService ssService = new SpreadsheetsService(PROVIDER);
                ssService.setUserCredentials(userName, password);

                SpreadsheetQuery query = new SpreadsheetQuery();

                // Get back spreadsheets
                SpreadsheetFeed feed = ssService.Query(query);

                List<string> list = new List<string>();

                // Titles are returned in feed order, and duplicates are kept.
                foreach (SpreadsheetEntry entry in feed.Entries)
                    list.Add(entry.Title.Text);

                return list;
            }
            catch (System.Exception e)
            {
                // Every failure, including bad credentials, passes through Connectivity. The final
                // throw e runs only if there is no provider or it returns null.
                IExceptionProvider provider = GetExceptionProvider();
                if (provider != null)
                {
                    Exceptions.DatabaseException qce = provider.Connectivity(e);
                    if (qce != null)
                        throw qce;
                }

                throw e;
            }
        }
    }
}
