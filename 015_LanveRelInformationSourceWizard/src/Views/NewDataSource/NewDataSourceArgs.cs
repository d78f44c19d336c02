/*
 * Holds a database, its server, a metadata definition, connection credentials and the related data
 * source and information source documents as settable properties. UseWindowsAuthentication is the
 * only derived value.
 */
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Metadata;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Databases; 
namespace LanveRel.InformationSourceWizard.Views.NewDataSource
{
    class NewDataSourceArgs
    {

        IDatabase _db;
        IDatabaseServer _dbServer;
        MetaDataDefinition _mdd;
        string _connectionName;
        /// <summary>
        /// Both credentials start empty, so UseWindowsAuthentication is true until both are set to
        /// non-empty values.
        /// </summary>
        string _userName = string.Empty;
        string _password = string.Empty;
        DataSourceDocument _dsd;
        InformationSourceDocument _isd;

        public NewDataSourceArgs()
        { 
        }
        public IDatabase DB
        {
            get { return _db; }
            set { _db = value; }
        }
        public IDatabaseServer DBServer
        {
            get { return _dbServer; }
            set { _dbServer = value; }
        }
        public MetaDataDefinition MDD
        {
            get { return _mdd; }
            set { _mdd = value; }
        }
        public string ConnectionName
        {
            get { return _connectionName; }
            set { _connectionName = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        public bool UseWindowsAuthentication
        {
            // True when either credential is empty: a user name with an empty password still
            // counts as Windows authentication.
            get { return ((UserName == string.Empty) || (Password == string.Empty)) ? true : false; }
        }
        public DataSourceDocument DSD
        {
            get { return _dsd; }
            set { _dsd = value; }
        }
        public InformationSourceDocument ISD
        {
            get { return _isd; }
            set { _isd = value; }
        }
    }
}
