/*
 * Carries the data ConnectionPropertiesView reads in LoadView and fills in before closing: file
 * and provider, which choose the database type, the login, connection name, mode, opened database
 * and step tracer. The view may rewrite FileName, the credentials and ConnectionName, and may
 * switch Mode to ADD.
 */
using Prism.Libraries.QuestionComposition.Databases;
using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.InformationSourceWizard.Views.ConnectionProperties
{
	public class ConnectionPropertiesViewArgs
	{
		private string userName;
		private string password;
		private string connectionName;
		private IDatabase db;
		/// <summary>
		/// Mode stays NEW unless the caller sets it.
		/// </summary>
		private MasterWizardData.MODES _mode = MasterWizardData.MODES.NEW;
		private string fileName;
		private string _provider;
		private WizardTracer _tracer;

		public ConnectionPropertiesViewArgs()
		{ }

		public MasterWizardData.MODES Mode
		{
			get { return this._mode; }
			set { this._mode = value; }
		}

		public string UserName
		{
			get { return this.userName; }
			set { this.userName = value; }
		}

		public string Password
		{
			get { return this.password; }
			set { this.password = value; }
		}

		public string ConnectionName
		{
			get { return this.connectionName; }
			set { this.connectionName = value; }
		}

		public IDatabase DB
		{
			get { return this.db; }
			set { this.db = value; }
		}

		public string FileName
		{
			get { return this.fileName; }
			set { this.fileName = value; }
		}

		public string Provider
		{
			get { return _provider; }
			set { _provider = value; }
		}

		public WizardTracer Tracer
		{
			get { return _tracer; }
			set { _tracer = value; }
		}
	}
}
