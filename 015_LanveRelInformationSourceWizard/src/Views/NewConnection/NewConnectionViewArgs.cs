namespace LanveRel.InformationSourceWizard.Views.NewConnection
{
	using System.Collections.Generic;

	using Prism.Libraries.QuestionComposition.Databases;
	using LanveRel.InformationSourceManager.Documents;
	using Prism.Runtime.Base;

	/// <summary>
	/// This class holds infomation sent from a child to the parent
	/// </summary>
	public class NewConnectionViewArgs
	{
		/// <summary>
		/// The lists and objects start as null; only the user name and password default to empty
		/// strings.
		/// </summary>
		private List<string> _databases;
		private List<string> _files;
		private List<string> _businessApplications;
		private string _provider;
		IDatabase _dataBase;
		IDatabaseServer _dbServer;
		private string _fileName;
		private string _connectionName;
		private InformationSourceDocument _isd;
		/// <summary>
		/// Empty by default so callers can read the credentials without a null check.
		/// </summary>
		private string _userName = string.Empty;
		private string _password = string.Empty;

		/// <summary>
		/// Constructor
		/// </summary>
		public NewConnectionViewArgs()
		{
		}

		/// <summary>
		/// returns or sets all available databases
		/// </summary>
		public List<string> Databases
		{
			get { return _databases; }
			set { _databases = value; }
		}

		/// <summary>
		/// returns or sets all available files
		/// </summary>
		public List<string> Files
		{
			get { return _files; }
			set { _files = value; }
		}

		public List<string> BusinessApplications
		{
			get { return _businessApplications; }
			set { _businessApplications = value; }
		}

		/// <summary>
		/// returns or sets the provider
		/// </summary>
		public string Provider
		{
			get { return _provider; }
			set { _provider = value; }
		}

		/// <summary>
		/// Gets or sets selected database
		/// </summary>
		public IDatabase DataBase
		{
			get { return _dataBase; }
			set { _dataBase = value; }
		}

		/// <summary>
		/// Gets or sets selected database server
		/// </summary>
		public IDatabaseServer DataBaseServer
		{
			get { return _dbServer; }
			set { _dbServer = value; }
		}

		/// <summary>
		/// Gets or sets selected file name
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			set { _fileName = value; }
		}
		/// <summary>
		/// Gets or sets selected connection name
		/// </summary>
		public string ConnectionName
		{
			get { return _connectionName; }
			set { _connectionName = value; }
		}
		/// <summary>
		/// Gets or sets username
		/// </summary>
		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}
		/// <summary>
		/// Gets or sets password
		/// </summary>
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		/// <summary>
		/// Gets or sets an ISD created
		/// </summary>
		public InformationSourceDocument ISD
		{
			get { return _isd; }
			set { _isd = value; }
		}

	}
}
