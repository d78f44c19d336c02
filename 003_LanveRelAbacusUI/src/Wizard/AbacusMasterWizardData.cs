/*
 * Holds the state the Abacus master wizard carries between its steps: the schemas, the info
 * source, the cloud, the dialog mode, the selected tables, the last publish time and the last
 * process id. Its only logic is IsMultipleTables; everything else is plain get/set storage.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceWizard.Views.Database;
using Tables = LanveRel.InformationSourceWizard.Views.Database.Tables;

namespace LanveRel.Abacus.UI.Wizard
{
    public class AbacusMasterWizardData
    {
        private ITableSchema _tableSchema;
        private ICSVSchema _csvSchema;
        private InfosourceInfo _isi;
        private Cloud _cloud;
        private Mode _mode;
        private Tables _multipleTables;
        /// <summary>
        /// Stays at the default DateTime value until assigned.
        /// </summary>
        private DateTime _lastPublishTime; 

        public ITableSchema TableSchema
        {
            get { return _tableSchema; }
            set { _tableSchema = value; }
        }

        public ICSVSchema CsvSchema
        {
            get { return _csvSchema; }
            set { _csvSchema = value; }
        }

        public InfosourceInfo ISI
        {
            get { return _isi; }
            set { _isi = value; }
        }

        public Mode DialogMode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public Cloud Cloud
        {
            get { return _cloud; }
            set { _cloud = value; }
        }

        public Tables MultipleTables
        {
            get { return _multipleTables; }
            set { _multipleTables = value; }
        }

        /// <summary>
        /// False both for null and for an empty table collection.
        /// </summary>
        public bool IsMultipleTables
        {
            get
            {
                return _multipleTables != null && _multipleTables.Count > 0;
            }
        }

        public DateTime LastPublishTime
        {
            get { return _lastPublishTime; }
            set { _lastPublishTime = value; }
        }

        /// <summary>
        /// Starts at -1 until a process id is assigned.
        /// </summary>
        private int _lastProcessID = -1;

        public int LastProcessID
        {
            get { return _lastProcessID; }
            set { _lastProcessID = value; }
        }

        /// <summary>
        /// Says which operation the wizard dialog is run for.
        /// </summary>
        public enum Mode
        {
            Load, Save, Publish ,EditConnection
        }

    }
}
