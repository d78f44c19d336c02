/*
 * Holds Zendesk connection settings and a lazily created ZendeskApi client behind the
 * IDbConnection interface. The ZenDeskApi property builds the client on first access from the
 * server location plus the user name and password in ConnectionProperties, then returns that same
 * client. Open and Close do nothing, and Dispose only calls Close. The remaining IDbConnection
 * members, including CreateCommand, throw NotImplementedException.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.Zendesk
{
    public class ZendeskConnection : IDbConnection
    {
        private ZendeskApi_v2.ZendeskApi _zenDeskApi;
        public ZendeskConnectionProperties ConnectionProperties { get; private set; }
        private string serverLocation;

        /// <summary>
        /// A null cp is rejected because ZenDeskApi later reads the credentials from it; the server
        /// location is stored as given, without a check.
        /// </summary>
        public ZendeskConnection(ZendeskConnectionProperties cp, string serverLocatrion)
        {
            if (cp == null)
                throw new ArgumentNullException("cp");
            this.ConnectionProperties = cp;
           serverLocation = serverLocatrion;
        }

        public ZendeskApi_v2.ZendeskApi ZenDeskApi
        {
            get
            {
                // Built once; changes to ConnectionProperties after the first access do not reach
                // the client, which keeps the values it was created with.
                if (_zenDeskApi == null)
                {
                    _zenDeskApi = new ZendeskApi_v2.ZendeskApi(serverLocation, ConnectionProperties.UserName, ConnectionProperties.Password);
                }
                return _zenDeskApi;
            }
        }

        #region IDbConnection Members

        IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
        {
            throw new NotImplementedException();
        }

        IDbTransaction IDbConnection.BeginTransaction()
        {
            throw new NotImplementedException();
        }

        void IDbConnection.ChangeDatabase(string databaseName)
        {
            throw new NotImplementedException();
        }

        string IDbConnection.ConnectionString
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        int IDbConnection.ConnectionTimeout
        {
            get { throw new NotImplementedException(); }
        }

        string IDbConnection.Database
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Changes no state; the client is created by ZenDeskApi rather than here.
        /// </summary>
        public void Open()
        {
         
        }
        public void Close()
        {
           
        }

        ConnectionState IDbConnection.State
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Close();
        }

        #endregion

        #region IDbConnection Members


        public IDbCommand CreateCommand()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
