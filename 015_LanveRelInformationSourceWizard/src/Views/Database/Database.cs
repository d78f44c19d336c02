/*
 * Init hands this control the database and fills the table list, then selects the first table,
 * which raises SelectedIndexChanged so ShowColumns lists that table's columns. Init also sets
 * _isMultiSelect, which decides whether GetCheckedTables reads the check marks or only the
 * selected row. The GetCheckedTables loop looks each name up through _db, so Init must run before
 * tables are collected. A reader over the chosen table is held in _reader between ReOpenReader and
 * CloseReader. HideContent and ShowTableQueryControl only show or hide parts of the layout.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;
using Environment = Prism.Runtime.AES.Host.Environment;
using View = LanveRel.InformationSourceManager.Abacus.Model.View;

namespace LanveRel.InformationSourceWizard.Views.Database
{
    /// <summary>
    /// The table chooser of DatabaseView (written from its caller): lists the database's tables and
    /// views, lets the user check several (add mode) or choose one, shows the columns of the chosen
    /// table and hands back the checked tables with their schemas.
    /// </summary>
    public class Database : UserControl
    {
        /// <summary>
        /// The left panel holds the table list and the right panel the column list; HideContent
        /// collapses the right panel.
        /// </summary>
        private readonly SplitContainer _split = new SplitContainer { Dock = DockStyle.Fill };
        private readonly CheckedListBox lstTables = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        private readonly ListBox lstColumns = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly CheckBox chkRelations = new CheckBox { Dock = DockStyle.Bottom, Text = "Create relationships between tables by name", Visible = false };
        private readonly Label lblQuery = new Label { Dock = DockStyle.Bottom, Visible = false, AutoSize = false, Height = 20 };
        private IAnalyticDatabase _db;
        private Environment _env;
        private bool _isMultiSelect;
        private IDbReader _reader;
        private Dictionary<string, string> _tableToSqlMapper;

        public Database()
        {
            _split.Panel1.Controls.Add(lstTables);
            _split.Panel2.Controls.Add(lstColumns);
            Controls.Add(_split);
            Controls.Add(lblQuery);
            Controls.Add(chkRelations);
            // Each change of the selected table refills the column list.
            lstTables.SelectedIndexChanged += (s, e) => ShowColumns();
            // The check box only writes into AutomaticallyCreateNamedRelationships; setting the
            // property in code does not tick the box.
            chkRelations.CheckedChanged += (s, e) => AutomaticallyCreateNamedRelationships = chkRelations.Checked;
        }

        #region Properties

        public string Server { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public Cloud Cloud { get; set; }
        public CloudManager CloudManager { get; set; }
        public string AbacusDatabaseName { get; set; }
        public string AbacusDatabaseAlias { get; set; }
        public bool AllowRelationshipsDefinitions { get; set; }
        public bool AllowNamedRelationshipsDefinition { get; set; }
        public bool AutomaticallyCreateRelationships { get; set; }
        public bool AutomaticallyCreateNamedRelationships { get; set; }
        public string ChosenQuery { get; set; }
        public string ChosenSchema { get; set; }

        /// <summary>The selected table (a query-mapped ODBC/OleDb table gives its mapped name).</summary>
        public string ChosenTable
        {
            get { return lstTables.SelectedItem as string; }
            // A null name, or one not in the list, is ignored and the current selection stays.
            set { if (value != null && lstTables.Items.Contains(value)) lstTables.SelectedItem = value; }
        }

        public string SelectedCloudID { get { return Cloud == null ? null : Cloud.ID; } }

        public View SelectedCloudView
        {
            get
            {
                if (Cloud == null) return null;
                // Returns the first view whose name matches AbacusDatabaseName ignoring case, or
                // null when there is no match.
                foreach (View view in Cloud.Views)
                    if (String.Equals(view.Name, AbacusDatabaseName, StringComparison.OrdinalIgnoreCase)) return view;
                return null;
            }
        }

        public ITableSchema CurrentTableSchema
        {
            // The schema is fetched from _db on every read; nothing is cached.
            get { return ChosenTable == null || _db == null ? null : _db.GetTableSchema(ChosenTable); }
        }

        #endregion

        /// <summary>
        /// Lists the tables of db. multiSelect (add tables) shows check boxes; singleChange keeps
        /// one choice; allowRelations offers creating relationships by name.
        /// </summary>
        public void Init(IAnalyticDatabase db, Environment env, bool multiSelect, bool singleChange, bool allowRelations, Dictionary<string, string> tableToSqlMapper)
        {
            _db = db;
            _env = env;
            // Check marks count only when multiSelect is set and singleChange is not; for example,
            // multiSelect true with singleChange true behaves as single choice.
            _isMultiSelect = multiSelect && !singleChange;
            _tableToSqlMapper = tableToSqlMapper;
            AllowRelationshipsDefinitions = allowRelations;
            chkRelations.Visible = allowRelations;
            lstTables.Items.Clear();
            foreach (ITableSchema schema in db.GetAllTables(false, false))
                lstTables.Items.Add(schema.TableName);
            // In single mode a click selects a row without toggling its box, and GetCheckedTables
            // ignores any check marks.
            lstTables.CheckOnClick = _isMultiSelect;
            // When ChosenQuery is null the label keeps whatever text it had before.
            if (ChosenQuery != null)
                lblQuery.Text = ChosenQuery;
            // Selecting the first row triggers ShowColumns; with no tables nothing is selected and
            // ChosenTable stays null.
            if (lstTables.Items.Count > 0)
                lstTables.SelectedIndex = 0;
        }

        private void ShowColumns()
        {
            lstColumns.Items.Clear();
            ITableSchema schema = CurrentTableSchema;
            // The list has already been cleared, so with no schema or no columns it stays empty.
            if (schema == null || schema.DataColumns == null) return;
            foreach (DataColumn column in schema.DataColumns)
                lstColumns.Items.Add(column.Name);
        }

        /// <summary>The checked tables (the chosen one when nothing is checked or in single mode) with their schemas.</summary>
        public Tables GetCheckedTables()
        {
            var tables = new Tables();
            var names = new List<string>();
            if (_isMultiSelect)
                foreach (object item in lstTables.CheckedItems) names.Add((string)item);
            // When nothing is checked, the selected table is used instead; for example, in multi
            // mode with no checks and "Orders" selected, one table, "Orders", is returned.
            if (names.Count == 0 && ChosenTable != null)
                names.Add(ChosenTable);
            foreach (string name in names)
            {
                // The cast with as gives null for any other ITableSchema type, and the table is
                // then added with a null schema name and culture.
                var schema = _db.GetTableSchema(name) as TableSchema;
                tables.Add(schema, name, schema == null ? null : schema.SchemaName, schema == null ? null : schema.Culture, null);
            }
            // Every returned entry is marked checked, including the fallback entry.
            for (int i = 0; i < tables.Count; i++)
                tables[i].Checked = true;
            return tables;
        }

        public void CloseReader()
        {
            if (_reader != null)
            {
                _reader.Close();
                // Clearing the field makes a second CloseReader call do nothing.
                _reader = null;
            }
        }

        public void ReOpenReader()
        {
            // The old reader is closed first so that only one is held; without a database or a
            // chosen table none is left open.
            CloseReader();
            if (_db != null && ChosenTable != null)
                _reader = _db.GetTable2(ChosenTable);
        }

        public void HideContent(bool hideColumns, bool hideRelations, bool hideQuery)
        {
            _split.Panel2Collapsed = hideColumns;
            // The relationship box appears only if Init allowed relationships, even when
            // hideRelations is false.
            chkRelations.Visible = !hideRelations && AllowRelationshipsDefinitions;
            lblQuery.Visible = !hideQuery;
        }

        public void ShowTableQueryControl(bool show)
        {
            lblQuery.Visible = show;
        }

        public double GetVisibleHeight()
        {
            // The reported height never drops below 200, even when the control is smaller.
            return Math.Max(Height, 200);
        }
    }
}
