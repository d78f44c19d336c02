/*
 * Targets a named SQL Server instance on the local machine, passing the credentials to the
 * SqlServer8Database base and rejecting any null argument.
 */
using System;
using System.ServiceProcess;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer
{
	public class MsdeDatabase : SqlServer8Database
	{
		public MsdeDatabase(string instanceName, string databaseName, string userName, string password) : base(instanceName, databaseName, userName, password)
		{
			if(instanceName == null) 
				throw new ArgumentNullException("instanceName");
			if(databaseName == null) 
				throw new ArgumentNullException("databaseName");
			if(userName == null) 
				throw new ArgumentNullException("userName");
			if(password == null) 
				throw new ArgumentNullException("password");
			// The server name takes the form machine\instance; for example, instance PRISM gives
			// localMachine\PRISM.
			this.serverName = localMachine + @"\" + instanceName;
		}
	}
}
