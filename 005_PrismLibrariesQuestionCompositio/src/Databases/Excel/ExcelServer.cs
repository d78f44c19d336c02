using System;
using System.Collections.Generic;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
    /// <summary>
    /// A representation of an Excel <see cref="IDatabaseServer"/>.
    /// </summary>
    public class ExcelServer : DatabaseServer
    {
        /// <summary>
        /// Selects which database class GetDatabase builds for the file.
        /// </summary>
        public enum ExcelVersion : int
        {
            v97_2003,
            v2007
        }

        private ExcelVersion version;

        #region DatabaseServer Members

        /// <summary>
        /// Provides a connection object to the database server.
        /// </summary>
        /// <remarks>
        /// Provides a <see cref="IDbConnection"/> that can interface with the underlying database through
        /// methods in the <see cref="System.Data"/> namespace.
        /// </remarks>
        /// <returns>The connection.</returns>
        public override IDbConnection GetPreparedConnection()
        {
            // No IDbConnection is offered for spreadsheet files; access goes through the database
            // object from GetDatabase.
            throw new NotSupportedException();
        }

        protected override Prism.Libraries.QuestionComposition.Databases.IExceptionProvider GetExceptionProvider()
        {
            throw new NotSupportedException();
        }

        #endregion DatabaseServer Members

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelServer"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="filePassword">The file password.</param>
        public ExcelServer(string fileName, string filePassword)
            : this(fileName, filePassword, ExcelVersion.v97_2003)
        { }

        /// <summary>
        /// serverName holds the file path here, so this server represents a single workbook.
        /// </summary>
        public ExcelServer(string fileName, string filePassword, ExcelVersion version)
        {
            this.serverName = fileName;
            this.password = filePassword;
            this.version = version;
        }

        /// <summary>
        /// Gets the database with the given name.
        /// </summary>
        /// <param name="databaseName">The unambiguous name of the database being fetched.</param>
        /// <returns>
        /// The database for the matching Excel version.
        /// </returns>
        public override IDatabase GetDatabase(string databaseName)
        {
            // Only v97_2003 maps to the 2003 class; every other version value, including future
            // ones, gets the 2007 class.
            if (this.version == ExcelVersion.v97_2003)
                return new Databases.Excel.Excel2003Database(databaseName, this.password);
            
            return new Databases.Excel.Excel2007Database(databaseName, this.password);
        }

        /// <summary>
        /// Gets the list of databases in the server.
        /// </summary>
        /// <returns>A string list containing the names of the databases in the server.</returns>
        public override List<string> GetDatabaseNames()
        {
            // A workbook server does not list databases; callers must ask for a database by name.
            throw new NotSupportedException();
        }
    }
}
