/*
 * Keeps the module name and the two keys that the data reader and schema code read back through
 * Module, PbKey and PvtKey, behind the IDbConnection interface. The constructor rejects null for
 * any of the three values, and the stored values never change after it. Open, and
 * RefreshConnection through it, builds an inner connection from the same three values, so either
 * can be called any number of times. Close does nothing and Dispose only calls Close, so a
 * disposed connection still returns its module and keys.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.ZohoCRM
{
    public class ZohoCRMConnection : IDbConnection
    {
        private string module;
        private string pbKey;
        private string pvtKey;
        private int alreadyTaken;
        private ZohoCRMConnection iConnection;
        private List<string> savedLogDirectories;
        private List<string> newLogDirectories = new List<string>();

        /// <summary>
        /// Only null is rejected; an empty module or key is stored as given, and each exception
        /// names the parameter that was null.
        /// </summary>
        public ZohoCRMConnection(string module, string pbKey, string pvtKey)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            if (pbKey == null)
            {
                throw new ArgumentNullException("pbKey");
            }
            if (pvtKey == null)
            {
                throw new ArgumentNullException("pvtKey");
            }

            this.pbKey = pbKey;
            this.pvtKey = pvtKey;

            this.module = module;
        }

        /// <summary>
        /// Refresh the connection if needed
        /// </summary>
        public void RefreshConnection()
        {
            // Refreshing is the same as opening: each call replaces the inner connection with a
            // new one.
            this.Open();
        }

        public string Module
        {
            get
            {
                return this.module;
            }
        }

        public string PbKey
        {
            get
            {
                return this.pbKey;
            }
        }

        public string PvtKey
        {
            get
            {
                return this.pvtKey;
            }
        }


        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IDbTransaction BeginTransaction()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ChangeDatabase(string databaseName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Close()
        {
        }

        public string ConnectionString
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public int ConnectionTimeout
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public IDbCommand CreateCommand()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string Database
        {
            get
            {
                // A fixed name is returned whatever module or keys were given.
                return "Zoho CRM Database";
            }
        }

        public void Open()
        {
            // The new object gets the stored values, but its own inner field stays null until its
            // Open is called.
            this.iConnection = new ZohoCRMConnection(this.module, this.pbKey, this.pvtKey);
        }

        public ConnectionState State
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Close holds no state, so the module and keys stay readable after Dispose.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

    }
}
