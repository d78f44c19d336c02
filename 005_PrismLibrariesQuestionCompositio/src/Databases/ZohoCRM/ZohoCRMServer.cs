/*
 * Server entry point for the CRM connector. It stores the two keys as user name and password,
 * lists the sixteen module names as database names, and creates a ZohoCRMDatabase for a chosen
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common;
using System.Xml.Schema;

namespace Prism.Libraries.QuestionComposition.Databases.ZohoCRM
{
	public class ZohoCRMServer: DatabaseServer
	{
        protected string databaseNameColumn;

        public override IDbConnection GetPreparedConnection()
        {
            // No IDbConnection is offered; calling this always throws NotSupportedException.
            throw new NotSupportedException();
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new ZohoCRMExceptionProvider();
        }

		public ZohoCRMServer(string pbKey, string pvtKey): base()
		{
			serverName = "ZohoCRM";
			userName   = pbKey;
			password   = pvtKey;
		}

        public override IDatabase GetDatabase(string databaseName)
		{
			if (databaseName == null)
			{
				throw new ArgumentNullException("databaseName");
			}

			// A null name throws; any other string, listed or not, is passed on together with both
			// keys.
			return new ZohoCRMDatabase(databaseName, userName, password);
		}

        public override List<string> GetDatabaseNames()
        {
            // These names use spaces where the module enum uses underscores.
            return new List<string> { "Leads", "Accounts", "Contacts", "Potentials", "Campaigns", "Tasks", "Events", "Cases", "Solutions", "Products", "Price Books", "Quotes", "Vendors", "Purchase Orders", "Sales Orders", "Invoices" };
        }
    }
}
