/*
 * Classifies data files by their extension and opens them. Each Is... check takes the extension
 * from Path.GetExtension, strips the leading dot and compares it, ignoring case, with the
 * constants below. Each Open... method first returns silently for an empty name or a path not on
 * disk. It then either hands the path to a helper, sends a named message carrying the path through
 * the messenger, or loads it through a storage object that is disconnected in a finally block.
 */
using System;
using Prism.Runtime.AES.Host;
using System.IO;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Serialization;
using Prism.Runtime.Base.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tools
{
    /// <summary>
    /// Provides helper methods for working with data files .
    /// </summary>
    public static class DataFilesService
    {
        #region Public Constants

        /// <summary>
        /// Extensions are stored without the leading dot, which is why the Is... methods strip it
        /// before comparing.
        /// </summary>
        public const string Excel972003_Extension = "xls";
        public const string Excel2007_Extension = "xlsx";
        public const string CSV_Ext1 = "csv";
        public const string CSV_Ext2 = "txt";
        public const string Access_Ext1 = "mdb";
        public const string Access_Ext2 = "accdb";
        public const string RenneTiaExt = "ecube";
        #endregion

        #region Public Methods

        public static bool IsRenneTiaile(string fileName)
        {
            // GetExtension returns the extension with its dot, or an empty string when the name
            // has none; an empty string matches no constant, so the result is false. For example,
            // "Book.XLSX" gives ".XLSX", trimmed to "XLSX", which equals the constant when case is
            // ignored.
            string ext = Path.GetExtension(fileName);
            if (ext.StartsWith("."))
                ext = ext.Substring(1);

            return ext.Equals(RenneTiaExt, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsExcelFile(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            if (ext.StartsWith("."))
                ext = ext.Substring(1);

            return ext.Equals(Excel972003_Extension, StringComparison.OrdinalIgnoreCase) ||
                   ext.Equals(Excel2007_Extension, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsAccessFile(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            if (ext.StartsWith("."))
                ext = ext.Substring(1);

            return ext.Equals(Access_Ext1, StringComparison.OrdinalIgnoreCase) ||
                   ext.Equals(Access_Ext2, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsCSVFile(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            if (ext.StartsWith("."))
                ext = ext.Substring(1);

            return ext.Equals(CSV_Ext1, StringComparison.OrdinalIgnoreCase) ||
                   ext.Equals(CSV_Ext2, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsPSMDFile(string fileName)
        {
            string ext = Path.GetExtension(fileName);
            if (ext.StartsWith("."))
                ext = ext.Substring(1);

            // This extension is compared as a literal here rather than through a constant.
            return ext.Equals("psmd", StringComparison.OrdinalIgnoreCase);
        }

        public static void OpenRenneTiaFile(Environment env, string fileName)
        {
            // A missing file raises no error; the call just does nothing.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return;

            AbacusTools.OpenElasiCubeFile(fileName);
        }

        public static void OpenExcelFile(Environment env, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return;

            // The named message is fetched, given the path under FILE_NAME and executed against
            // the supplied environment. The CSV and Access openers repeat this pattern with their
            // own message names.
            MessageParameters msg = Messenger.Instance.GetMessageParameters("ISW_Open_Excel");
            msg.SetValue("FILE_NAME", fileName);
            Messenger.Instance.ExecuteMessage(msg, env);
        }

        public static void OpenCSVFile(Environment env, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return;

            MessageParameters msg = Messenger.Instance.GetMessageParameters("ISW_Open_CSV");
            msg.SetValue("FILE_NAME", fileName);
            Messenger.Instance.ExecuteMessage(msg, env);
        }

        public static void OpenAccessFile(Environment env, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return;

            MessageParameters msg = Messenger.Instance.GetMessageParameters("ISW_Open_Access");
            msg.SetValue("FILE_NAME", fileName);
            Messenger.Instance.ExecuteMessage(msg, env);
        }

        public static void OpenPSMD(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return;

            // Declared outside the try so the finally block can see it. It stays null if the
            // constructor throws, and then no disconnect is attempted.
            DSStorage store = null;
            try
            {
                store = new DSStorage(fileName);
                store.Connect(true);
                // Runs after Connect on the same store. The load arguments carry the same file
                // name together with default repository load arguments.
                store.LoadDatasourceStorage(new ISMStorage.ISMLoadArgs(fileName, new Core.RepositoryServices.RepositoryStorage.RepositoryLoadArgs()));
            }
            finally
            {
                // Disconnect runs even when Connect or the load throws, but the exception still
                // reaches the caller.
                if (store != null)
                    store.Disconnect(false, false);
            }
        }
        #endregion
    }
}
