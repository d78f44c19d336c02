/*
 * Lets the user choose a worksheet, a static cell range inside a worksheet, or a named range from
 * a spreadsheet exposed as an IAnalyticDatabase, and previews its rows in a grid. Init attaches
 * the database, builds a per-table settings cache (tables), fills the sheet, named-range and
 * culture combos from one cached table list (_sheets), and opens a first reader. After that,
 * combo, radio, text and checkbox events go through ChangeTable or UpdateGrid, which build a new
 * reader from _currentTableSchema and pass it to the fields combo and the grid. Filter settings
 * move between the public fields and the cached Table entries through SaveTableProperties and
 * LoadTableProperties. ENV must be set and Init must succeed first, because UpdateGrid and several
 * handlers check _wasInitialized and return early until then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Controls.Wizard.DataGrid;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSourceWizard.Views.Excel {
	public partial class SpreadSheetFile : UserControl
	{
		/// <summary>
		/// Chooses what currentTable resolves to: Sheet uses the worksheet combo, plus any static
		/// range, and Range uses the named-range combo.
		/// </summary>
		private enum mode { Sheet, Range };

		/// <summary>
		/// Goes into every error-report context string, for example
		/// "Wizard.SpreadSheetFileControl.GetTableReader", so reports from this page can be told
		/// apart.
		/// </summary>
		private const string DIALOG_ID = "SpreadSheetFileControl";
		/// <summary>
		/// Passed as the third argument of ExecuteTableReader whenever a preview reader is opened.
		/// </summary>
		private const int NUMBER_OF_ROWS_EMBEDDED = 100;

		/// <summary>
		/// Set only at the end of a successful Init; UpdateGrid, btnFilter_Click and the first-row
		/// checkbox handler do nothing while it is false.
		/// </summary>
		private bool _wasInitialized = false;
		/// <summary>
		/// Stays true until Init finishes, so filling the culture combo and setting its Text during
		/// setup does not change db.Culture or trigger a grid refresh.
		/// </summary>
		private bool _ignoreCulture = true;
		/// <summary>
		/// Becomes false the first time switching to range mode finds no named ranges, so later
		/// switches fall back to sheet mode at once instead of querying again.
		/// </summary>
		private bool _namedRangesExist = true;

		private mode _currentMode;
		/// <summary>
		/// Name of the table whose filter settings are held in the public fields; ChangeTable saves
		/// to it before loading the newly selected table, so callers must update it only after
		/// ChangeTable returns.
		/// </summary>
		private string _lastTableSelected = String.Empty;

		/// <summary>
		/// Cache of per-table settings (filters, first-row flag, culture, schema), keyed by table
		/// name and filled by InitTablesProperties.
		/// </summary>
		private Tables tables = null;
		/// <summary>
		/// Table list fetched once from db.GetAllTables and shared by every method that fills
		/// combos or looks for named ranges; each entry's "RangeSource" property separates
		/// "Worksheet" entries from "Named Cell Range" entries.
		/// </summary>
		private List<ITableSchema> _sheets = null;
		private IAnalyticDatabase _db = null;
		private IDbReader _dbr = null;

		/// <summary>
		/// Host environment used for message boxes, tooltips, modal dialogs and grid setup; Init
		/// and every error path dereference it, so it must be assigned before Init.
		/// </summary>
		public Prism.Runtime.AES.Host.Environment ENV;
		/// <summary>
		/// These four filter values belong to the table named by lastTableSelected;
		/// LoadTableProperties fills them from the cache and SaveTableProperties writes them back.
		/// </summary>
		public string ExcludeIfBegins = String.Empty;
		public string ExcludeIfContains = String.Empty;
		public int IgnoreFirstRows = 0;
		public int IgnoreLastRows = 0;

        public enum result { FAIL, SUCCESS };

        #region Constructors

		public SpreadSheetFile()
		{
			// Designer defaults are overridden below: the checkbox starts unchecked and enabled
			// here, and the named-range controls start hidden so the page opens in sheet mode.
			InitializeComponent();

			// Assign icons
			picStaticRangeTooltip.Image = ResourceExtractor.GetImage("DataWizard.Help_16.png");
			picStaticRangeTooltip.SizeMode = PictureBoxSizeMode.StretchImage;

			// Initiate collection of tables
			tables = new Tables();

			// Assign default values to controls
			cmbBoxFetchCellsFrom.Text = "Sheet";
			// Setting this raises CheckedChanged, but the handler returns at once because
			// _wasInitialized is still false.
			chkBoxFirstRowContainsFieldNames.Checked = false;
			rdBtnRangeFromWholeSheet.Checked = true;
			txtBoxStaticRange.Enabled = false;

			lblNamedRanges.Visible = false;
			cmbBoxNamedRanges.Visible = false;
			lblAvailableSheets.Visible = true;
			cmbBoxAvailableSheets.Visible = true;

			chkBoxFirstRowContainsFieldNames.Enabled = true;
		}

		/// <summary>
		/// Attaches the database and fills the culture list, but UpdateGrid returns FAIL at this
		/// point because _wasInitialized only becomes true inside Init.
		/// </summary>
		public SpreadSheetFile(IAnalyticDatabase dBase) : this()
		{
			#region EXCEPTION HANDLING
			if (dBase == null)
			{
				return;
			}
			#endregion EXCEPTION HANDLING

			db = dBase;
			PopulateCultureCmbBox();
			UpdateGrid();
		}

		#endregion Constructors

		#region Properties

		private mode currentMode
		{
			get { return _currentMode; }
			set { _currentMode = value; }
		}

		/// <summary>
		/// In sheet mode with a static range, the sheet name and range text are joined with nothing
		/// between them, e.g. "Sheet1" + "$A1:$E10" gives "Sheet1$A1:$E10", and that string is used
		/// as the table name for lookups and readers.
		/// </summary>
		private string currentTable
		{
			get
			{
				if (currentMode == mode.Sheet)
				{
					if (rdBtnStaticRange.Checked && txtBoxStaticRange.Text.Length > 0)
					{
						return cmbBoxAvailableSheets.Text + txtBoxStaticRange.Text;
					}

					return cmbBoxAvailableSheets.Text;
				}
				else
				{
					return cmbBoxNamedRanges.Text;
				}
			}
		}

		/// <summary>
		/// Returns the cached schema for currentTable, loading a new one from the database only
		/// when none is cached yet or when the database's culture or first-row-as-field-names
		/// setting differs from what the cached entry records.
		/// </summary>
		private TableSchema _currentTableSchema
		{
			get
			{
				#region EXCEPTION HANDLING

				if (db == null)
				{
					return null;
				}

				#endregion EXCEPTION HANDLING

				Table tbl = tables.GetTable(currentTable);

				// The culture is compared against the cached schema, while the first-row flag is
				// compared against the Table entry, which SaveTableProperties updates from the
				// checkbox.
				if (tbl.TableSchema == null ||
					!(db.Culture.Equals(tbl.TableSchema.Culture)) ||
					db.FirstRowAsFieldsName != tbl.FieldsInFirstRow)
				{
					tbl.TableSchema = (TableSchema)db.GetTableSchema(tbl.Name);
				}

				return tbl.TableSchema;
			}
		}

		private string lastTableSelected
		{
			get { return _lastTableSelected; }
			set { _lastTableSelected = value; }
		}

		private IAnalyticDatabase db
		{
			get { return _db; }
			set { _db = value; }
		}

		public IDbReader dbr
		{
			get { return _dbr; }
			set { _dbr = value; }
		}

		public bool FieldsInFirstRowFromDialog
		{
			get { return chkBoxFirstRowContainsFieldNames.Checked; }
			set { chkBoxFirstRowContainsFieldNames.Checked = value; }
		}

		/// <summary>
		/// Reads and writes the database setting directly, so db must already be attached; Init
		/// copies it into the checkbox.
		/// </summary>
		public bool FieldsInFirstRowFromDB
		{
			get { return db.FirstRowAsFieldsName; }
			set { db.FirstRowAsFieldsName = value; }
		}

		/// <summary>
		/// The combo holds display names only, so the getter searches every specific culture for a
		/// matching DisplayName; an empty combo or no match falls back to
		/// CultureInfo.CurrentCulture.
		/// </summary>
		public CultureInfo Culture
		{
			get
			{
				if (cmbBoxCulture.Text.Length == 0)
				{
					return CultureInfo.CurrentCulture;
				}

				CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
				for (int i = 0; i < cultures.Length; i++)
				{
					if (cultures[i].DisplayName == cmbBoxCulture.Text)
					{
						return cultures[i];
					}
				}

				return CultureInfo.CurrentCulture;
			}
			set
			{
				// Setting Text on the culture combo raises SelectedValueChanged, which updates
				// db.Culture only once _ignoreCulture is false.
				cmbBoxCulture.Text = value.DisplayName;
			}
		}

		public string TableName
		{
			get { return currentTable; }
		}

		/// <summary>
		/// Accepts exactly two $ signs, the first at index 0, then letters followed by at least one
		/// digit on each side of the colon. Example "$A1:$E10": the second $ is at index 4,
		/// firstCell is "A1:", which is trimmed to "A1", and secondCell is "E10"; both pass.
		/// "$A1B:$C2" fails because a letter comes after a digit.
		/// </summary>
		public bool IsStaticRangeValid
		{
			get
			{
				#region COMMENTS
				// Valid cell range: $A1:$B2
				// It has to start with $
				// It has to contain a :
				// Part after $ and before : must contain letter(s) (A-Z, either case) followed by one or more digits
				// Same for the part after the second $
				#endregion COMMENTS

				txtBoxStaticRange.Text.Trim();
				String range = txtBoxStaticRange.Text;

				// Seven characters is the shortest form that can pass, e.g. "$A1:$B2".
				if (range == null || range == String.Empty || range.Length < 7)
				{
					return false;
				}

				if (!range.StartsWith("$") || !range.Contains(":"))
				{
					return false;
				}

				// Break range string
				int firstDollarIndex = -1;
				int secondDollarIndex = -1;
				for (int i = 0; i < range.Length; i++)
				{
					if (range[i] == '$')
					{
						if (firstDollarIndex < 0)
						{
							firstDollarIndex = i;
						}
						else
						{
							if (secondDollarIndex < 0)
							{
								secondDollarIndex = i;
							}
							else
							{
								return false;
							}
						}
					}
				}

				// A lone $ fails here, and so does a range whose first $ is not the first
				// character.
				if (secondDollarIndex < 0 || firstDollarIndex != 0)
				{
					return false;
				}

				// Everything between the two $ signs, so the colon must be the last character of
				// this piece; "A1:" passes, while "A1:x" or "A1" fail.
				String firstCell = range.Substring(1, secondDollarIndex - 1);
				String secondCell = range.Substring(secondDollarIndex + 1);

				if (!firstCell.EndsWith(":") || firstCell.Length < 3)
				{
					return false;
				}

				// Cut the : at the end for simplicity
				firstCell = firstCell.Substring(0, firstCell.Length - 1);

				// Validate first cell
				bool firstLettersExists = false;
				bool firstNumbersExist = false;
				// Two-phase scan: the first character must be a letter, further letters are
				// allowed only until a digit appears, and after that only digits are allowed.
				for (int i = 0; i < firstCell.Length; i++)
				{
					if (!firstLettersExists)
					{
						// Accept letters only
						if (! ((firstCell[i] >= 'A' && firstCell[i] <= 'Z') || (firstCell[i] >= 'a' && firstCell[i] <= 'z')))
						{
							return false;
						}

						firstLettersExists = true;
					}
					else
					{
						// At Least now we have one letter
						if ((firstCell[i] >= 'A' && firstCell[i] <= 'Z') || (firstCell[i] >= 'a' && firstCell[i] <= 'z'))
						{
							// Verify that no numbers exist before all letters are over
							if (firstNumbersExist)
							{
								return false;
							}
						}
						else
						{
							// Accept only numbers from now on
							if (firstCell[i] >= '0' && firstCell[i] <= '9')
							{
								firstNumbersExist = true;
							}
							else
							{
								return false;
							}
						}
					}
				}

				// Rejects a cell reference with letters but no row number, such as "AB".
				if (!firstNumbersExist)
				{
					return false;
				}

				// Validate second cell
				firstLettersExists = false;
				firstNumbersExist = false;
				for (int i = 0; i < secondCell.Length; i++)
				{
					if (!firstLettersExists)
					{
						// Accept letters only
						if (!((secondCell[i] >= 'A' && secondCell[i] <= 'Z') || (secondCell[i] >= 'a' && secondCell[i] <= 'z')))
						{
							return false;
						}

						firstLettersExists = true;
					}
					else
					{
						// At Least now we have one letter
						if ((secondCell[i] >= 'A' && secondCell[i] <= 'Z') || (secondCell[i] >= 'a' && secondCell[i] <= 'z'))
						{
							// Verify that no numbers exist before all letters are over
							if (firstNumbersExist)
							{
								return false;
							}
						}
						else
						{
							// Accept only numbers from now on
							if (secondCell[i] >= '0' && secondCell[i] <= '9')
							{
								firstNumbersExist = true;
							}
							else
							{
								return false;
							}
						}
					}
				}

				if (!firstNumbersExist)
				{
					return false;
				}

				return true;
			}
		}

        public bool InStaticRangeMode
        {
            get { return rdBtnStaticRange.Checked; }
        }

		public List<string> VisibleFields
		{
			get { return cmbBoxFields.GetCheckedFields(); }
		}

		#endregion Properties

		#region Private Methods

		/// <summary>
		/// Opens a preview reader over the current table schema and stores it in dbr; on an
		/// exception it reports the error, shows the message, and leaves dbr as it was.
		/// </summary>
		private result GetReader()
		{
			#region EXCEPTION HANDLING
			if (db == null)
			{
				return result.FAIL;
			}
			#endregion EXCEPTION HANDLING

			try
			{
				dbr = db.ExecuteTableReader(_currentTableSchema, true, NUMBER_OF_ROWS_EMBEDDED);
				return result.SUCCESS;
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".GetTableReader"));
				ENV.FrameManager.ShowMessageBox(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return result.FAIL;
			}
		}

		/// <summary>
		/// Registers one cache entry per table, flagging worksheets through the third argument,
		/// with default filters and the current culture; Init runs this before InitTableCombos so
		/// lookups by name find an entry.
		/// </summary>
		private result InitTablesProperties()
		{
			#region EXCEPTION HANDLING
			if (db == null)
			{
				return result.FAIL;
			}
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			try
			{
				// Lazy fetch shared with the populate methods and NamedRangesExist; once set,
				// _sheets is never refetched.
				if (_sheets == null)
				{
					_sheets = db.GetAllTables(false,false);
				}
				for (int i = 0; i < _sheets.Count; i++)
				{
					tables.Add(null, _sheets[i].TableName, ((_sheets[i].Properties["RangeSource"].Value as string) == "Worksheet"),
						false, CultureInfo.CurrentCulture, String.Empty, 0, 0, String.Empty, String.Empty);
				}
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".GetAllTables"));
				Cursor = Cursors.Default;
				ENV.FrameManager.ShowMessageBox("Error getting tables from file.\n\n" + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return result.FAIL;
			}

			Cursor = Cursors.Default;
			return result.SUCCESS;
		}

		/// <summary>
		/// The sheet combo is sorted, so index 0 is the alphabetically first worksheet. If there is
		/// no worksheet, setting SelectedIndex to 0 throws, and the catch reports it and returns
		/// FAIL.
		/// </summary>
		private result PopulateAvailableSheets()
		{
			#region EXCEPTION HANDLING
			if (db == null)
			{
				return result.FAIL;
			}
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			cmbBoxAvailableSheets.Items.Clear();
			try
			{
				if (_sheets == null)
				{
					_sheets = db.GetAllTables(false, false);
				}
				for (int i = 0; i < _sheets.Count; i++)
				{
					if (_sheets[i].Properties["RangeSource"].Value as string == "Worksheet")
					{
						cmbBoxAvailableSheets.Items.Add(_sheets[i].TableName);
					}
				}
				cmbBoxAvailableSheets.SelectedIndex = 0;
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".GetAllTables"));
				Cursor = Cursors.Default;
				ENV.FrameManager.ShowMessageBox("Error getting tables from file.\n\n" + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return result.FAIL;
			}

			Cursor = Cursors.Default;
			return result.SUCCESS;
		}

		private result PopulateNamedRanges()
		{
			#region EXCEPTION HANDLING
			if (db == null)
			{
				return result.FAIL;
			}
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			cmbBoxNamedRanges.Items.Clear();
			try
			{
				if (_sheets == null)
				{
					_sheets = db.GetAllTables(false, false);
				}
				for (int i = 0; i < _sheets.Count; i++)
				{
					if (_sheets[i].Properties["RangeSource"].Value as string == "Named Cell Range")
					{
						cmbBoxNamedRanges.Items.Add(_sheets[i].TableName);
					}
				}
				// With no named ranges the combo gets placeholder text instead of a selection, and
				// ChangeToRangeMode checks the item count after this call.
				if (cmbBoxNamedRanges.Items.Count > 0)
				{
					cmbBoxNamedRanges.SelectedIndex = 0;
				}
				else
				{
					cmbBoxNamedRanges.Text = "Not detected";
				}
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".GetAllTables"));
				Cursor = Cursors.Default;
				ENV.FrameManager.ShowMessageBox("Error getting tables from file.\n\n" + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return result.FAIL;
			}

			Cursor = Cursors.Default;
			return result.SUCCESS;
		}

		private void PopulateCultureCmbBox()
		{
			Cursor = Cursors.WaitCursor;

			// Display names are sorted before being added; the combo is also Sorted in the
			// designer.
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

			List<string> list = new List<string>();
			for (int i = 0; i < cultures.Length; i++)
			{
				list.Add(cultures[i].DisplayName);
			}

			list.Sort();

			foreach (var item in list)
			{
				cmbBoxCulture.Items.Add(item);
			}

			cmbBoxCulture.Text = CultureInfo.CurrentCulture.DisplayName;

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Check state i in the fields combo maps to grid column i, so both controls must have been
		/// filled from the same reader.
		/// </summary>
		private void UpdateFieldsVisibilityFromCombo()
		{
			Cursor = Cursors.WaitCursor;

			bool[] fieldsToBeVisible = cmbBoxFields.GetFieldsCheckState();
			for (int i = 0; i < fieldsToBeVisible.Length; i++)
			{
				if (fieldsToBeVisible[i])
				{
					grid.ShowCol(i);
				}
				else
				{
					grid.HideCol(i);
				}
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Shows the worksheet and static-range controls and hides the named-range ones; the sheet
		/// list is loaded only if it is still empty.
		/// </summary>
		private void ChangeToSheetMode()
		{
			#region EXCEPTION HANDLING
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			lblNamedRanges.Visible = false;
			lblAvailableSheets.Visible = true;
			cmbBoxNamedRanges.Enabled = false;
			cmbBoxNamedRanges.Visible = false;
			cmbBoxAvailableSheets.Visible = true;
			rdBtnRangeFromWholeSheet.Visible = true;
			rdBtnStaticRange.Visible = true;
			txtBoxStaticRange.Visible = true;
			picStaticRangeTooltip.Visible = true;

			if (cmbBoxAvailableSheets.Items.Count == 0)
			{
				PopulateAvailableSheets();
			}

			currentMode = mode.Sheet;

			Cursor = Cursors.Default;
		}

		private void ChangeToRangeMode()
		{
			#region EXCEPTION HANDLING
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			lblAvailableSheets.Visible = false;
			lblNamedRanges.Visible = true;
			cmbBoxAvailableSheets.Visible = false;
			cmbBoxNamedRanges.Visible = true;
			cmbBoxNamedRanges.Enabled = true;
			rdBtnRangeFromWholeSheet.Visible = false;
			rdBtnStaticRange.Visible = false;
			txtBoxStaticRange.Visible = false;
			picStaticRangeTooltip.Visible = false;

			// Named ranges are looked up only on the first switch; if none are found, the page
			// falls back to sheet mode and currentMode stays Sheet.
			if (cmbBoxNamedRanges.Items.Count == 0 && _namedRangesExist)
			{
				PopulateNamedRanges();

				if (cmbBoxNamedRanges.Items.Count == 0)
				{
					_namedRangesExist = false;
					ChangeToSheetMode();
					Cursor = Cursors.Default;
					return;
				}
			}

			currentMode = mode.Range;

			Cursor = Cursors.Default;
		}

		private void InitTableCombos()
		{
			#region EXECPTION HANDLING
			if (db == null)
			{
				return;
			}
			#endregion EXECPTION HANDLING

			Cursor = Cursors.WaitCursor;

			// Init the rdButton and cmb box
			PopulateAvailableSheets();
			PopulateNamedRanges();

			// Sets the starting point for the save/load exchange in ChangeTable to the first
			// worksheet.
			lastTableSelected = cmbBoxAvailableSheets.Text;

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Copies the public filter fields, the checkbox state and the selected culture into the
		/// cached entry for tableName, so they are restored when the user returns to that table.
		/// </summary>
		private result SaveTableProperties(string tableName)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				Table tbl = tables.GetTable(tableName);
				tbl.IgnoreFirstRows = IgnoreFirstRows;
				tbl.IgnoreLastRows = IgnoreLastRows;
				tbl.ExcludeIfBegins = ExcludeIfBegins;
				tbl.ExcludeIfContains = ExcludeIfContains;
				tbl.FieldsInFirstRow = FieldsInFirstRowFromDialog;
				tbl.Culture = Culture;
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".GetTable"));
				Cursor = Cursors.Default;
				return result.FAIL;
			}

			Cursor = Cursors.Default;
			return result.SUCCESS;
		}

		/// <summary>
		/// Only the four filter values are restored; the checkbox and culture are left as they are.
		/// </summary>
		private result LoadTableProperties(string tableName)
		{
			Cursor = Cursors.WaitCursor;

			try
			{
				Table tbl = tables.GetTable(tableName);
				IgnoreFirstRows = tbl.IgnoreFirstRows;
				IgnoreLastRows = tbl.IgnoreLastRows;
				ExcludeIfBegins = tbl.ExcludeIfBegins;
				ExcludeIfContains = tbl.ExcludeIfContains;
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".GetTable"));
				Cursor = Cursors.Default;
				return result.FAIL;
			}

			Cursor = Cursors.Default;
			return result.SUCCESS;
		}

		private result ChangeTable()
		{
			Cursor = Cursors.WaitCursor;

			// Setting the whole-sheet radio raises its CheckedChanged handler, which can refresh
			// the grid on its own; clearing the text makes currentTable resolve to the plain sheet
			// name before the load below.
			if (rdBtnStaticRange.Checked)
			{
				rdBtnRangeFromWholeSheet.Checked = true;
				txtBoxStaticRange.Text = String.Empty;
			}

			// Save must come before load, because LoadTableProperties overwrites the public filter
			// fields that SaveTableProperties reads.
			if (SaveTableProperties(lastTableSelected) == result.FAIL)
            {
				Cursor = Cursors.Default;
				return result.FAIL;
            }

			if (LoadTableProperties(currentTable) == result.FAIL)
			{
				Cursor = Cursors.Default;
				return result.FAIL;
			}

            if (GetReader() == result.FAIL)
            {
				Cursor = Cursors.Default;
				return result.FAIL;
            }

			try
			{
				cmbBoxFields.UpdateItems(dbr);
				grid.Update(dbr);
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".UpdateGrid"));
				Cursor = Cursors.Default;
				return result.FAIL;
			}

			Cursor = Cursors.Default;
			return result.SUCCESS;
		}

		private bool NamedRangesExist()
		{
			#region EXCEPTION HANDLING
			if (db == null)
			{
				return false;
			}
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			try
			{
				if (_sheets == null)
				{
					_sheets = db.GetAllTables(false, false);
				}
				for (int i = 0; i < _sheets.Count; i++)
				{
					if (_sheets[i].Properties["RangeSource"].Value as string == "Named Cell Range")
					{
						Cursor = Cursors.Default;
						return true;
					}
				}

				Cursor = Cursors.Default;
				return false;
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".GetAllTables"));
				Cursor = Cursors.Default;
				return false;
			}
		}

		/// <summary>
		/// Removing the option stops the user from switching to range mode when the file has no
		/// named ranges.
		/// </summary>
		private void RemoveNamedRanges()
		{
			cmbBoxFetchCellsFrom.Items.Remove("Named Range");
		}

		private bool FiltersExists()
		{
			if (IgnoreFirstRows > 0 || IgnoreLastRows > 0 ||
				ExcludeIfBegins != String.Empty || ExcludeIfContains != String.Empty)
			{
				return true;
			}

			return false;
		}

		#endregion Private Methods

		#region Protected Methods

		/// <summary>
		/// Column visibility is captured before the reader is replaced and reapplied afterwards, so
		/// hidden preview columns stay hidden across refreshes; the flags are applied by column
		/// index.
		/// </summary>
		protected result UpdateGrid()
		{
			#region COMMENTS

			// This function updates the grid.
			// If the control was not initialized or no database is attached, FAIL is returned.
			// Commands:
			// 1. Backup grid's columns visibility
			// 2. Try to get a new reader according to current data in UI (If Data Provider is already initialized/assigned to DataProvider then it will be used)
			// 3. Restore grid's columns visibility
			// 4. Populate available sheets and range cmb boxes

			#endregion COMMENTS

			#region EXCEPTION HANDLING
			if (!_wasInitialized)
			{
				return result.FAIL;
			}

			if (db == null)
			{
				return result.FAIL;
			}
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			// Backup preview's column selection (which columns are hidden and which are shown)
			bool[] colsVisibility = grid.ColumnsVisibility();
			// Combos are filled on the first refresh only; after that the existing selections
			// drive currentTable.
			if (cmbBoxAvailableSheets.Items.Count == 0)
			{
				InitTableCombos();
			}

			if (GetReader() == result.FAIL)
			{
				Cursor = Cursors.Default;
				return result.FAIL;
			}

			// Update fields combo and grid
			cmbBoxFields.UpdateItems(dbr);
			grid.Update(dbr);

			// Restore preview's column selection
			cmbBoxFields.SetCheckedFields(colsVisibility);
			grid.UpdateColsVisibility(colsVisibility);

			if (_sheets == null || _sheets.Count == 0)
			{
				if (PopulateAvailableSheets() == result.FAIL)
				{
					Cursor = Cursors.Default;
					return result.FAIL;
				}
			}

			// First test if Named Ranges Exist
			if (!NamedRangesExist())
			{
				RemoveNamedRanges();
			}

			Cursor = Cursors.Default;
			return result.SUCCESS;
		}
		public void ReOpenReader()
		{
			#region EXCEPTION HANDLING
			#endregion EXCEPTION HANDLING

			UpdateGrid();
		}
		#endregion Protected Methods

		#region Public Methods

		/// <summary>
		/// The order matters: the table cache must exist before the combos pick a current table,
		/// the reader needs that table, and _wasInitialized is set last so that handlers raised
		/// during setup return early.
		/// </summary>
		public result Init(IAnalyticDatabase dBase)
		{
			#region EXCEPTION HANDLING
			#endregion EXCEPTION HANDLING

			try
			{
				if (dBase == null)
				{
					return result.FAIL;
				}

				db = dBase;

				// Add Tooltips & headers datatypes
				grid.InitToolTips(ENV, true); // edit tool tips so user can change datatype

				// Init tables properties
				InitTablesProperties();

				// Populate cultures
				PopulateCultureCmbBox();

				// Init combo boxes
				lblNamedRanges.Enabled = false;
				cmbBoxAvailableSheets.Enabled = true;
				cmbBoxNamedRanges.Enabled = false;
				InitTableCombos();

				// Update grid
				GetReader();
				// The result of GetReader above is not checked here, so these calls use whatever
				// dbr holds at this point.
				cmbBoxFields.UpdateItems(dbr);
				grid.Update(dbr);

				// Re-populate available sheets
				PopulateAvailableSheets();

				// First test if Named Ranges Exist
				if (!NamedRangesExist())
				{
					RemoveNamedRanges();
				}

				// Set FirstRowContainsHeaders
				this.FieldsInFirstRowFromDialog = this.FieldsInFirstRowFromDB;

				// change field type
				grid.InitDataTypesChange(ENV, ChangeFieldType);
				_wasInitialized = true;
				_ignoreCulture = false;
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".Init"));
				ENV.FrameManager.ShowMessageBox(exc.Message, "Initiation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return result.FAIL;
			}

			return result.SUCCESS;
		}

		#endregion Public Methods

		#region Event Handling Methods

		/// <summary>
		/// The new type is written into the cached schema at the grid column's index, and
		/// UpdateGrid then opens a reader from that changed schema, so the preview shows the new
		/// type.
		/// </summary>
		private void ChangeFieldType(DataGridViewColumn col, SqlDbType newFieldType)
		{
			Cursor = Cursors.WaitCursor;

			//change type
			try
			{
				_currentTableSchema.DataColumns[col.Index].DataType = newFieldType;
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".ChangeFieldDataType"));
				ENV.FrameManager.ShowMessageBox(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Cursor = Cursors.Default;
				return;
			}

			UpdateGrid();
			Cursor = Cursors.Default;
		}

		private void rdBtnStaticRange_CheckedChanged(object sender, EventArgs e)
		{
			if (rdBtnStaticRange.Checked)
			{
				rdBtnRangeFromWholeSheet.Checked = false;
				txtBoxStaticRange.Enabled = true;
			}
		}

		private void rdBtnRangeFromWholeSheet_CheckedChanged(object sender, EventArgs e)
		{
			if (rdBtnRangeFromWholeSheet.Checked)
			{
				rdBtnStaticRange.Checked = false;

				// The range text is cleared and the preview reloaded only if a valid range was
				// entered, because otherwise currentTable already resolves to the plain sheet
				// name.
				if (this.IsStaticRangeValid)
				{
					txtBoxStaticRange.Text = String.Empty;

					GetReader();
					UpdateGrid();
				}

				txtBoxStaticRange.Enabled = false;
			}
		}

		private void cmbBoxFields_FieldsSelectionChanged(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			UpdateFieldsVisibilityFromCombo();

			Cursor = Cursors.Default;
		}

		private void cmbBoxAvailableSheets_SelectionChangeCommitted(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING

			#endregion EXCEPTION HANDLING

			// If selection changed, change table
			if (lastTableSelected == String.Empty || (lastTableSelected != cmbBoxAvailableSheets.Text))
			{
				ChangeTable();
				lastTableSelected = cmbBoxAvailableSheets.Text;
			}
		}

		private void cmbBoxNamedRanges_SelectionChangeCommitted(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING

			#endregion EXCEPTION HANDLING

			// If selection changed, change table
			if (lastTableSelected != cmbBoxNamedRanges.Text)
			{
				ChangeTable();
				lastTableSelected = cmbBoxNamedRanges.Text;
			}
		}

		private void cmbBoxFetchCellsFrom_SelectionChangeCommitted(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING

			// Reselecting the mode that is already active does nothing, which avoids an unneeded
			// save, load and reader rebuild.
			if (cmbBoxFetchCellsFrom.Text == null || (cmbBoxFetchCellsFrom.Text == "Sheet" && currentMode == mode.Sheet) ||
				(cmbBoxFetchCellsFrom.Text == "Named Range" && (currentMode == mode.Range)))
			{
				return;
			}

			#endregion EXCEPTION HANDLING

			if (cmbBoxFetchCellsFrom.Text == "Named Range")
			{
				// ChangeToRangeMode may fall back to sheet mode when no named ranges exist;
				// ChangeTable then resolves currentTable from the current mode.
				ChangeToRangeMode();
				ChangeTable();
				lastTableSelected = cmbBoxNamedRanges.Text;

				return;
			}

			ChangeToSheetMode();
			ChangeTable();
			lastTableSelected = cmbBoxAvailableSheets.Text;
		}

		private void btnFilter_Click(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING
			if (!_wasInitialized)
			{
				return;
			}
			#endregion EXCEPTION HANDLING

			#region COMMENTS

			// Filter settings
			// IgnoreFirstRows - Default: 0
			// IgnoreLastRows - Default: 0
			// ExcludeIfBegins - Default: String.Empty
			// ExcludeIfContains - Default: String.Empty

			#endregion COMMENTS

			Cursor = Cursors.WaitCursor;

			// Create present arguments
			Table tbl = tables.GetTable(currentTable);
			LanveRel.InformationSourceWizard.Views.Filter.FilterViewArgs filterArgs = new LanveRel.InformationSourceWizard.Views.Filter.FilterViewArgs();
			filterArgs.IgnoreFirstRows = tbl.IgnoreFirstRows;
			filterArgs.IgnoreLastRows = tbl.IgnoreLastRows;
			filterArgs.ExcludeIfBegin = tbl.ExcludeIfBegins;
			filterArgs.ExcludeIfContain = tbl.ExcludeIfContains;

			// The wait cursor is cleared before the modal filter dialog opens, so it is not shown
			// while the user edits filters.
			Cursor = Cursors.Default;

			PrismDialogResultArgs result = ENV.FrameManager.ShowFloatingModal(
				typeof(LanveRel.InformationSourceWizard.Views.Filter.FilterView),
				this.ParentForm,
				new object[1] { filterArgs }
			);

			if	(result.DialogResult == DialogResult.Cancel)
			{
				return;
			}

			// The table is reloaded only when at least one of the four filter values really
			// changed; confirming the dialog without edits costs nothing.
			bool bChange =	tbl.IgnoreFirstRows != filterArgs.IgnoreFirstRows		||
							tbl.IgnoreLastRows	!= filterArgs.IgnoreLastRows		||
							tbl.ExcludeIfBegins != filterArgs.ExcludeIfBegin		||
							tbl.ExcludeIfContains != filterArgs.ExcludeIfContain;

			Cursor = Cursors.WaitCursor;

			if (bChange)
			{
				// Assign new properties
				tbl.IgnoreFirstRows		= filterArgs.IgnoreFirstRows;
				tbl.IgnoreLastRows		= filterArgs.IgnoreLastRows;
				tbl.ExcludeIfBegins		= filterArgs.ExcludeIfBegin;
				tbl.ExcludeIfContains	= filterArgs.ExcludeIfContain;

				// Copies the new values back into the public filter fields so they match the cache
				// before the grid refresh.
				LoadTableProperties(currentTable);
				UpdateGrid();
			}

			Cursor = Cursors.Default;
		}

		private void txtBoxStaticRange_Leave(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING

			#endregion EXCEPTION HANDLING

			// Try to reopen the reader
			if (this.IsStaticRangeValid)
			{
				GetReader();
				UpdateGrid();
			}
		}

		private void txtBoxStaticRange_KeyUp(object sender, KeyEventArgs e)
		{
			Cursor = Cursors.WaitCursor;

			// The text stays red until the current input passes IsStaticRangeValid, so the colour
			// tracks validity on every keystroke.
			txtBoxStaticRange.ForeColor = Color.Red;

			if (this.IsStaticRangeValid)
			{
				txtBoxStaticRange.ForeColor = Color.Black;

				// Key value 13 is Enter; a valid range is previewed only on Enter, not on every
				// key.
				if (e.KeyValue == 13)
				{
					GetReader();
					UpdateGrid();
				}
			}

			Cursor = Cursors.Default;
		}

		private void cmbBoxCulture_SelectedValueChanged(object sender, EventArgs e)
		{
			if (_ignoreCulture)
			{
				return;
			}

			CultureInfo newCulture = this.Culture;

			// Pushes the chosen culture into the database, which also makes _currentTableSchema
			// reload the schema on the next access because the cached culture no longer matches.
			if (db.Culture != newCulture)
			{
				db.Culture = newCulture;
				this.UpdateGrid();
			}
		}

		private void chkBoxFirstRowContainsFieldNames_CheckedChanged(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING
			if (!_wasInitialized)
			{
				return;
			}
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			// Set first row contains field names
			this.FieldsInFirstRowFromDB = this.FieldsInFirstRowFromDialog;
			try
			{
				if (db != null)
				{
					tables.GetTable(currentTable).TableSchema = (TableSchema)db.GetTableSchema(currentTable);
				}
			}
			catch (Exception exc)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Wizard." + DIALOG_ID + ".GetTableSchema"));
				Cursor = Cursors.Default;
				ENV.FrameManager.ShowMessageBox(exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Update grid
			UpdateGrid();

			Cursor = Cursors.Default;
		}

		private void picStaticRangeTooltip_MouseHover(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING
			#endregion EXCEPTION HANDLING

			System.Text.StringBuilder tooltipsTxt = new System.Text.StringBuilder();
			Prism.Runtime.Common.Controls.TooltipData.AppendHeaderText(tooltipsTxt, "Static Range");
			Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(tooltipsTxt);
			Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(tooltipsTxt);
			Prism.Runtime.Common.Controls.TooltipData.AppendText(tooltipsTxt, "Enter two cells, each with a leading $ sign and delimited by a colon.");
			Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(tooltipsTxt);
			Prism.Runtime.Common.Controls.TooltipData.AppendText(tooltipsTxt, "Hit Enter to preview selection.");
			Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(tooltipsTxt);
			Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(tooltipsTxt);
			Prism.Runtime.Common.Controls.TooltipData.AppendText(tooltipsTxt, "Valid example: $A1:$E10");
			Prism.Runtime.Common.Controls.TooltipData.AppendNewLine(tooltipsTxt);
			Prism.Runtime.Common.Controls.TooltipData.AppendText(tooltipsTxt, "The example sets the static range from the A1 cell to E10.");

			Prism.Runtime.Common.Controls.TooltipData tooltipData = new Prism.Runtime.Common.Controls.TooltipData(tooltipsTxt.ToString());
			tooltipData.TooltipType = Prism.Runtime.Common.Controls.TooltipType.Help;
			tooltipData.AllowMouseOver = true;
			tooltipData.VerticalAlignment = Prism.Runtime.Common.Controls.TooltipVerticalAlignment.OnBottomLeft;
			tooltipData.HorizontalAlignment = Prism.Runtime.Common.Controls.TooltipHorizontallAlignment.Left;
			this.ENV.TooltipManager.Show(tooltipData);
		}

		private void picStaticRangeTooltip_MouseLeave(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING
			#endregion EXCEPTION HANDLING

			this.ENV.TooltipManager.Hide();
		}

		private void lblShowAll_Click(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			// Checks every field in the combo and then shows the matching grid columns by index.
			cmbBoxFields.CheckAll();
			UpdateFieldsVisibilityFromCombo();

			Cursor = Cursors.Default;
		}

		private void lblHideAll_Click(object sender, EventArgs e)
		{
			#region EXCEPTION HANDLING			
			#endregion EXCEPTION HANDLING

			Cursor = Cursors.WaitCursor;

			// Unchecks every field and then hides every matching grid column.
			cmbBoxFields.UncheckAll();
			UpdateFieldsVisibilityFromCombo();

			Cursor = Cursors.Default;
		}

		#endregion Event Handling Methods
	}
}
