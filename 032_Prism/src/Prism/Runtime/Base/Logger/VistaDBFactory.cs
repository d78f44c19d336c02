/*
 * Builds and opens VistaDB log database files. CreateNew always starts from nothing: it deletes
 * any file at the path, ensures the folder exists, issues CREATE DATABASE, then wraps the file in
 * a VistaDBFileDB and runs its log-entries schema script. OpenExisting wraps an existing file and
 * proves it can connect before handing it back.
 */
using System;
using System.Data.EntityClient;
using System.Runtime.CompilerServices;
using System.Text;
using Prism.Runtime.Base.Tools;
using VistaDB.Provider;

namespace Prism.Runtime.Base.Logger
{
    public class VistaDBFactory : FileDBFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FileDB CreateNew(string fileDBPath, bool useConnectionPooling)
        {
            if (System.IO.File.Exists(fileDBPath))
            {
                DirectoryTools.DeleteFile(fileDBPath);
            }
            string directory = System.IO.Path.GetDirectoryName(
                fileDBPath);
            // GetDirectoryName yields null or empty for a bare file name or a root path; in that
            // case no folder is created.
            if (!String.IsNullOrEmpty(directory) && System.IO.Directory.Exists(directory) == false)
            {
                // If directory does not exist, create it. 
                System.IO.Directory.CreateDirectory(directory);
            }

            try
            {
                // The connection carries no connection string, because the database is created by
                // the command text itself.
                using (VistaDBConnection connection = new VistaDBConnection())
                using (var createCmd = new VistaDBCommand())
                {
                    createCmd.Connection = connection;
                    int languageCode = CommonConstants.Serialization_Culture.LCID;
                    createCmd.CommandText = String.Format(
                        "CREATE DATABASE '{0}', "
                        + "PAGE SIZE 4, "
                        + "LCID {1}, "
                        + "CASE SENSITIVE TRUE;",
                        fileDBPath.Replace("'", "''"),
                        languageCode.ToString());
                    createCmd.ExecuteNonQuery();
                }
                var fileDB = new VistaDBFileDB(fileDBPath,
                    ScriptResource.CreateLogEntriesTableVistaDB);
                fileDB.CreateSchema();
                return fileDB;

            }
            catch
            {
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FileDB OpenExisting(string fileDBPath,
                                            bool useConnectionPooling)
        {
            // Returns null instead of throwing when the file is missing, so callers must check the
            // result.
            if (!System.IO.File.Exists(fileDBPath))
            {
                // FileDB does not exist
                return null;
            }
            // FileDB exists, open it
            var fileDB = new VistaDBFileDB(fileDBPath, ScriptResource.CreateLogEntriesTableVistaDB);
            // try connection is necessary - it will throw an exception if the FileDB cannot be opened
            try
            {
                fileDB.VerifyConnection();
                return fileDB;
            }
            catch (Exception e)
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("VistaDBFactory.Open(): Failed to connect to VistaDB: " +
                                         fileDBPath);
                var exception = new Exception(stringBuilder.ToString(), e);
                // The original exception is logged, then rethrown wrapped with the path in its
                // message; OpenOrCreate catches it and recreates the file.
                Tools.Logger.Instance.AppendException(e, "Prism.Runtime.Base.Logger.VistaDBFactory.OpenExisting(): " + fileDBPath);
                throw exception;
            }
        }
    }
}
