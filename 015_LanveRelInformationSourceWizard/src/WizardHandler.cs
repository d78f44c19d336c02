/*
 * Drives a data source wizard through modal views shown by the environment's frame manager.
 * RunWizard stores the environment, packs the candidate lists and the document into arguments, and
 * shows the new connection view, which fills those same arguments in. The result is accepted only
 * for a connected database with either a server and connection name or a file name, and in both
 * cases with a provider. ISD then takes the returned document, and the database connection is
 * closed. The dialog helpers read ENV, so it must be set first, and RunWizard does that.
 */
using System;
using System.Windows.Forms;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Views.NewConnection;
using LanveRel.InformationSourceWizard.Views.NewDataSource;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.AES.Host;
using System.Windows;
using LanveRel.InformationSourceManager;
using System.Collections.Generic;
using Prism.Runtime.Common;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSourceWizard
{
    public class WizardHandler
    {
        private MetaDataDefinition _mdd;
        private InformationSourceManagerDocument _ismd;
        private InfosourceInfo _isi;
        private InformationSourceDocument _isd;
        private DataSourceDocument _dsd;
        private Environment _env;

        public MetaDataDefinition MDD
        {
            get { return _mdd; }
            set { _mdd = value; }
        }

        public InformationSourceManagerDocument ISMD
        {
            get { return _ismd; }
            set { _ismd = value; }
        }

        public DataSourceDocument DSD
        {
            get { return _dsd; }
            set { _dsd = value; }
        }
        
        public InfosourceInfo ISI
        {
            get { return _isi; }
            set { _isi = value; }
        }

        public InformationSourceDocument ISD
        {
            get { return _isd; }
            set { _isd = value; }
        }

        public Environment ENV
        {
            get { return _env; }
            set { _env = value; }
        }

        /// <summary>
        /// These are static fields rather than constants, so a reassignment is seen by every
        /// instance.
        /// </summary>
        public static string
            MEASURE_DIMENSION_NAME = "Measures",
            MEASURE_DIMENSION_CAPTION = "Measures",
            MEASURE_LEVEL_NAME = "MeasureLevel",
            MEASURE_LEVEL_CAPTION = "MeasureLevel",
            YEAR_LEVEL_CAPTION = "Years",
            QUARTER_LEVEL_CAPTION = "Quarters",
            MONTH_LEVEL_CAPTION = "Months",
            WEEKS_LEVEL_CAPTION = "Weeks",
            DAY_LEVEL_CAPTION = "Days",
            HOURS_LEVEL_CAPTION = "Hours",
            MINUTE_LEVEL_CAPTION = "Minutes",
            SECOND_LEVEL_CAPTION = "Seconds",
            DAYOFWEEK_LEVEL_CAPTION = "Days Of Week",
            SEPARATOR = ".";

        public enum result
        {
            FAIL,
            SUCCESS
        }

        public WizardHandler()
        {
        }

        /// <summary>
        /// Chains to the empty constructor, then stores the metadata definition.
        /// </summary>
        public WizardHandler(MetaDataDefinition mdd)
            : this()
        {
            this.MDD = mdd;
        }

        public void RunWizard(Environment env, InformationSourceDocument isd, List<string> databases, List<string> files, List<string> businessApplications)
        {
            // A null environment returns before any dialog, leaving ISD unchanged.
            if (env == null) { return; }
            ENV = env;

            NewConnectionViewArgs args = new NewConnectionViewArgs();
            args.Databases = databases;
            args.Files = files;
            args.BusinessApplications = businessApplications;
            args.ISD = isd;

            args = NewConnectionDialog(args);
            // A rejected result clears ISD, so callers can test it for null afterwards.
            this.ISD = args == null ? null : args.ISD;
            if (args == null) { return; }

            // The connection is needed only while the dialog runs. DataBase is non-null here
            // because NewConnectionDialog returns arguments only when DataBase is connected.
            PrepareToQuit(args.DataBase);
        }

        private NewConnectionViewArgs NewConnectionDialog(NewConnectionViewArgs args)
        {
            if (args == null) { return null; }

            // The view writes its choices into args. The returned dialog result is ignored, and
            // only the filled fields decide acceptance below.
            ENV.FrameManager.ShowFloatingModal(typeof(NewConnectionView), args);

            // Database Connection
            if (args.DataBaseServer != null && args.DataBase != null && args.DataBase.IsConnected && args.Provider != null && args.Provider != string.Empty && args.ConnectionName != null && args.ConnectionName != string.Empty) { return args; }

            // Local File Connection
            if (args != null && args.FileName != null && args.FileName != string.Empty && args.Provider != null && args.Provider != string.Empty && args.DataBase != null && args.DataBase.IsConnected) { return args; }
            
            // Reached when neither the database field set nor the local file field set is complete
            // and connected.
            return null;
        }

        private result NewDataSourceDialog(IDatabase db, IDatabaseServer dbServer, MetaDataDefinition mdd, string connectionName, string userName, string password, InformationSourceDocument isd, DataSourceDocument dsd)
        {
            NewDataSourceArgs args = new NewDataSourceArgs();
            args.DB = db;
            args.DBServer = dbServer;
            args.MDD = mdd;
            args.ConnectionName = connectionName;
            args.UserName = userName;
            args.Password = password;
            args.DSD = dsd;
            args.ISD = isd;

            // Passes the credentials, connection details and documents to the new data source view
            // through one argument object.
            PrismDialogResultArgs result = ENV.FrameManager.ShowFloatingModal(typeof(NewDataSourceView), args);
            // Any result other than OK, such as Cancel, counts as FAIL.
            if (result.DialogResult != DialogResult.OK)
            {
                return WizardHandler.result.FAIL;
            }

            return WizardHandler.result.SUCCESS;
        }

        private void PrepareToQuit(IDatabase db)
        {
            // Closes only an open connection, so calling this twice is harmless.
            if (db.IsConnected)
            {
                db.CloseConnection();
            }
        }

        /// <summary>
        /// Shows the connect-to-database view preloaded with an existing connection's name,
        /// provider and server so it can be edited.
        /// </summary>
        private void EditDatabaseConnection(string connectionName, string provider, IDatabase db, IDatabaseServer dbServer, MetaDataDefinition mdd)
        {
            ConnectToDatabaseArgs args = new ConnectToDatabaseArgs();
            args.ConnectionName = connectionName;
            args.DB = db;
            args.DBServer = dbServer;
            args.MDD = mdd;
            args.Provider = provider;
            args.IsCalledFromBIStudio = true;

            ENV.FrameManager.ShowFloatingModal(typeof(ConnectToDataBaseView), args);
        }
    }
}
