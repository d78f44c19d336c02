/*
 * Presents a QuickBase account as a DatabaseServer that holds a single database. The constructor
 * stores the credentials and tokens, and GetDatabaseNames always reports the one name "QuickBase".
 * GetDatabase builds a QuickBaseDatabase from the stored values, while connections and exception
 * mapping go through SqlConnection and QuickBaseExceptionProvider.
 */
namespace Prism.Libraries.QuestionComposition.Databases.QuickBase {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Intuit.QuickBase.Client;
    using Prism.Libraries.QuestionComposition.Databases.QuickBase;
    using Prism.Libraries.QuestionComposition.Databases.Translation;
    using System.Data.SqlClient;

    public class QuickBaseServer : DatabaseServer {
        protected string databaseNameColumn;

        /// <summary>
        /// All four arguments are required, and the email is kept in the inherited userName field.
        /// </summary>
        public QuickBaseServer(string email, string password, string developerToken, string applicationKey) {
            if (null == email)
                throw new ArgumentNullException("serverName");
            if (null == password)
                throw new ArgumentNullException("password");
            if (null == developerToken)
                throw new ArgumentNullException("developerToken");
            if (null == applicationKey)
                throw new ArgumentNullException("applicationKey");

            this.userName = email;
            this.password = password;
            DeveloperToken = developerToken;
            ApplicationKey = applicationKey;
        }

        public string DeveloperToken { get; private set; }
        public string ApplicationKey { get; private set; }

        /// <summary>
        /// Returns a new, unopened SqlConnection for the inherited connectionString on each call.
        /// </summary>
        public override IDbConnection GetPreparedConnection() {
            return new SqlConnection(this.connectionString);
        }

        protected override IExceptionProvider GetExceptionProvider() {
            return new QuickBaseExceptionProvider();
        }

        /// <summary>
        /// Sets databaseNameColumn as a side effect, so it must run before that field is read.
        /// </summary>
        protected virtual string AllDatabasesSQL() {
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
        }

        /// <summary>
        /// The name is only checked for null; any other value, such as "Sales", yields the same
        /// QuickBaseDatabase built from the stored credentials.
        /// </summary>
        public override IDatabase GetDatabase(string databaseName) {
            if (null == databaseName)
                throw new ArgumentNullException("databaseName");

            return new QuickBaseDatabase(this.userName, this.password, DeveloperToken, ApplicationKey);
        }

        public override List<string> GetDatabaseNames() {
            List<string> list = new List<string> {"QuickBase"};
            return list;
        }
    }
}
