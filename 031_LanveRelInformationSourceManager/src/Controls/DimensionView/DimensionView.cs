/*
 * A dialog view that creates or edits one dimension's settings on a data source: caption, base
 * column, visibility, caption lookup from another table, aggregation measures and, for OLAP
 * dimensions, default-member, numeric-sort and culture options. LoadView receives a
 * DimensionViewArgs, picks NEW or EDIT mode from HasDimension and runs the matching initialization
 * chain, after which eventsEnable is set so that most handlers start reacting. Combo boxes first
 * show only the stored values; the full lists are read from the database on DropDown, through a DB
 * connection opened once and kept in db, with the table schema cached in Schema. OK and Apply
 * validate the caption, copy the control states back into the same DimensionSettings object and
 * call its Update with Schema. OK and Cancel also set the dialog result and close the hosting
 * form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.AES;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Views;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace LanveRel.InformationSourceManager.Controls.DimensionView
{
	public partial class DimensionView : FloatingView
	{
		#region Nested Enums

		private enum dimType
		{
			DATA,
			DATE
		} // dimType

		/// <summary>
		/// Chosen in LoadView: EDIT when the settings already hold a dimension, NEW otherwise. Most
		/// change handlers enable Apply only in EDIT.
		/// </summary>
		private enum modes
		{
			NEW,
			EDIT
		} // modes

		/// <summary>
		/// Return code of the helpers; FAIL comes only from caption validation, the save wrapper
		/// and the database helpers, and every other helper returns SUCCESS.
		/// </summary>
		private enum result
		{
			FAIL,
			SUCCESS
		} // result

		/// <summary>
		/// Used in NEW mode only; cmbBoxBaseColumn_SelectedValueChanged moves it from
		/// GENERAL_SETTINGS to ALL after the first base-column choice has been handled.
		/// </summary>
		private enum states
		{
			GENERAL_SETTINGS = 1,
			ALL = 2
		} // states

		#endregion Nested Enums

		#region Private Constants

		/// <summary>
		/// Vertical gap in pixels used when stacking the OLAP check boxes under Visible, since the
		/// designer places Visible, Use Default Member and Treat As Numeric at the same point.
		/// </summary>
		private const int CheckBoxesSpacing = 6;

		#endregion Private Constants

		#region Private Fields

		/// <summary>
		/// Created only in edit mode by InitializeBackgroundWorker; its two handlers do nothing but
		/// set the wait or default cursor.
		/// </summary>
		private BackgroundWorker _bwDBConnect;
		private modes _mode;
		/// <summary>
		/// Stays false while the Initialize methods set control values, so that most handlers
		/// ignore the events those assignments raise; NewDimension and ExistingDimension set it
		/// last.
		/// </summary>
		private bool _eventsEnable;
		private bool _baseColumnDataWasFetched;
		/// <summary>
		/// Raised after the base-column list is refilled from the database and cleared by the next
		/// selection change, so SelectedValueChanged reacts once per refill.
		/// </summary>
		private bool _baseColumnIsOpen;
		private states _currState = states.GENERAL_SETTINGS;
		/// <summary>
		/// Schema of the dimension's own table; loaded at most once by InitSchemaFromDB and stays
		/// null if the connection fails.
		/// </summary>
		private ITableSchema _schema;

		/// <summary>
		/// Taken from DimensionViewArgs and edited in place, so Apply and the Default radio button
		/// change it even if the dialog is later cancelled.
		/// </summary>
		private DimensionSettings _currentDimensionSettings;

		/// <summary>
		/// Connection created lazily by ConnectToDB and disposed in Dispose.
		/// </summary>
		private DB _db;
		private bool _isConnectedToDB;

		#endregion Private Fields

		#region Construction

		/// <summary>
		/// Parameterless constructor; unlike the environment constructor it sets no title or size
		/// limits and leaves the loading labels visible.
		/// </summary>
		public DimensionView()
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Pins the minimum and maximum size to the designed size and hides the four loading
		/// labels, which the designer leaves visible; the edit-mode layout code later recomputes
		/// these sizes.
		/// </summary>
		public DimensionView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
			InitializeComponent();

			Title = "Edit Dimension";
			FloatingFrameType = FloatingFrameType.FixedSize;
			MinSize = this.MaxSize = Size;
			ViewDefaultSize = Size;
			lblLoadingBase.Visible = false;
			lblLoadingCaption.Visible = false;
			lblLoadingEquality.Visible = false;
			lblLoadingTable.Visible = false;
			OKButton = btnOK;
			CancelButton = btnCancel;
		}//ctor

		#endregion Construction

		#region Private Properties

		private BackgroundWorker bwDBConnect
		{
			get
			{
				return this._bwDBConnect;
			}
			set
			{
				this._bwDBConnect = value;
			}
		}

		private modes mode
		{
			get
			{
				return this._mode;
			}
			set
			{
				this._mode = value;
			}
		}

		private bool eventsEnable
		{
			get
			{
				return _eventsEnable;
			}
			set
			{
				_eventsEnable = value;
			}
		}

		private bool baseColumnDataWasFetched
		{
			get
			{
				return this._baseColumnDataWasFetched;
			}
			set
			{
				this._baseColumnDataWasFetched = value;
			}
		}

		private states currState
		{
			get
			{
				return this._currState;
			}
			set
			{
				this._currState = value;
			}
		}

		/// <summary>
		/// Dimensions already defined on the same data source, used to reject duplicate captions
		/// and to leave out base columns already taken.
		/// </summary>
		private Prism.Libraries.QuestionComposition.Data.DimensionReadOnlyCollection currentDimensions
		{
			get
			{
				return this._currentDimensionSettings.Datasource.DataSource.Dimensions;
			}
		}

		/// <summary>
		/// False before LoadView has supplied settings; otherwise true when the data source
		/// definition is marked OnServer.
		/// </summary>
		private bool isOlapDimension
		{
			get
			{
				if (_currentDimensionSettings == null)
					return false;

				return _currentDimensionSettings.Datasource.Definition.OnServer;
			}
		}

		/// <summary>
		/// An OLAP dimension that carries a Culture is treated as a time dimension; this controls
		/// whether the culture picker is shown and saved and whether the numeric-sort option is
		/// hidden.
		/// </summary>
		private bool isOlapTimeDimension
		{
			get
			{
				if ((isOlapDimension) && (_currentDimensionSettings.Culture != null))
					return true;

				return false;
			}
		}

		private DB db
		{
			get
			{
				return this._db;
			}
			set
			{
				this._db = value;
			}
		}

		private bool isConnectedToDB
		{
			get
			{
				return this._isConnectedToDB;
			}
			set
			{
				this._isConnectedToDB = value;
			}
		}

		#endregion Private Properties

		#region Public Properties

		public bool BaseColumnIsOpen
		{
			get
			{
				return this._baseColumnIsOpen;
			}
			set
			{
				this._baseColumnIsOpen = value;
			}
		}

		/// <summary>
		/// Callers may preset this; InitSchemaFromDB only queries the database while it is null.
		/// </summary>
		public ITableSchema Schema
		{
			get
			{
				return this._schema;
			}
			set
			{
				this._schema = value;
			}
		}

		/// <summary>
		/// The culture combo holds display names only, so both accessors translate through
		/// DisplayName.
		/// </summary>
		public CultureInfo Culture
		{
			set
			{
				cmbBoxCulture.Text = value.DisplayName;
			}

			get
			{
				// An empty selection falls back to the current culture rather than failing.
				if (cmbBoxCulture.Text.Length == 0)
					return CultureInfo.CurrentCulture;

				// Linear search over all specific cultures; the first one whose display name
				// matches the combo text wins, and no match returns the current culture.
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
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Needs exactly one argument, a DimensionViewArgs. With none it returns false without
		/// calling the base; with more than one it skips initialization but still calls
		/// base.LoadView.
		/// </summary>
		public override bool LoadView(params object[] args)
		{
			switch (args.Length)
			{
				case 0:
					return false;

				case 1:
				{
					_currentDimensionSettings = ((DimensionViewArgs) args[0]).DimensionSettings;
					// A data source without a table schema cannot be edited, so loading stops with
					// ArgumentException.
					if (this._currentDimensionSettings.Datasource.DataSource.TableSchema == null)
					{
						throw new ArgumentException("No schema found");
					}

					this.mode = (this._currentDimensionSettings.HasDimension) ? modes.EDIT : modes.NEW;
					if (this.mode == modes.EDIT)
					{
						this.ExistingDimension();
					}
					else
					{
						// Reset so the first base-column choice in this session runs the full
						// captions and aggregation setup.
						currState = states.GENERAL_SETTINGS;
						this.NewDimension();
					}//end - else
				}
				break;
			}//end - switch

			return base.LoadView (args);
		}

		#endregion Public Methods

		#region Private Methods

		#region Initialization

		/// <summary>
		/// In edit mode the title includes the stored caption, for example Edit Dimension (Region).
		/// </summary>
		private result InitializeTitle()
		{
			if (this.mode == modes.NEW)
			{
				this.Title = "New Dimension";
				this.SubTitle = "create a new dimension from a recently added base column";
			}
			else
			{
				this.Title = "Edit Dimension (" + this._currentDimensionSettings.Caption + ")";
				this.SubTitle = "change dimension properties";
			}//end - else


			return result.SUCCESS;
		}

		/// <summary>
		/// Enables every time-level control and the last-level combo but keeps the date-time
		/// formatting button disabled.
		/// </summary>
		private void InitializeTimePreferences()
		{
			this.grpBoxTimePreferences.Visible = true;
			this.grpBoxTimePreferences.Enabled = true;
			this.chkBoxDayOfWeek.Enabled = true;
			this.chkBoxDayOfMonth.Enabled = true;
			this.chkBoxDayOfQuarter.Enabled = true;
			this.chkBoxDayOfYear.Enabled = true;
			this.chkBoxHourOfDay.Enabled = true;
			this.chkBoxTimeStamp.Enabled = true;
			this.chkBoxWeekOfMonth.Enabled = true;
			this.chkBoxWeekOfQuarter.Enabled = true;
			this.chkBoxWeekOfYear.Enabled = true;
			this.chkBoxMonthOfQuarter.Enabled = true;
			this.chkBoxMonthOfYear.Enabled = true;
			this.cmbBoxLastLevel.Enabled = true;
			this.btnChangeDateTimeFormatting.Enabled = false;
		}

		/// <summary>
		/// ExistingDimension calls this after EditInitializeAggregatingMeasures, so the first line
		/// overrides the enabled state set there for Count and Distinct Count: both are disabled
		/// for time dimensions and enabled for all others.
		/// </summary>
		private void InitializeGroupBoxAppearance()
		{
			this.chkBoxCount.Enabled = this.chkBoxDistinctCount.Enabled = (!this._currentDimensionSettings.IsTime);
			if (this.isOlapDimension)
				this.SetDialogDimensionForOlap();
			else
				this.SwapPlacesTimeAndAggregationGroups();
		} // InitializeGroupBoxAppearance


		/// <summary>
		/// Edit-mode caption controls filled from stored values only, without touching the
		/// database; all three combos start disabled.
		/// </summary>
		private result EditInitializeCaptionsComboBoxes()
		{
			this.cmbBoxTable.Enabled = false;
			this.cmbBoxEqualityColumnName.Enabled = false;
			this.cmbBoxCaptionColumnName.Enabled = false;

			// Without a descriptive join the table combo shows the dimension's own table as its
			// only item and Default is selected; eventsEnable is still false here, so no radio
			// handler runs.
			if (this._currentDimensionSettings.DescriptiveJoin == null)
			{
				this.cmbBoxTable.Items.Add(this._currentDimensionSettings.Datasource.DataSource.TableSchema.TableName);
				this.cmbBoxTable.Text = this._currentDimensionSettings.Datasource.DataSource.TableSchema.TableName;
				this.cmbBoxTable.Enabled = false;
				this.rdBtnDefault.Checked = true;
			}
			else
			{
				this.PopulateTableCmbBoxFirstTime();
				this.PopulateEqualityAndCaptionColumnNameCmbBoxesFirstTime();
			} // end - if else

			return result.SUCCESS;
		}

		/// <summary>
		/// Fills the general settings from the stored dimension; the base-column combo holds just
		/// the stored column until it is dropped down.
		/// </summary>
		private result EditInitializeGeneralSettings()
		{
			this.txtBoxCaption.Text = this._currentDimensionSettings.Caption;
			this.PopulateBaseColumnComboBoxFirstTime();
			this.chkBoxVisible.Checked = this._currentDimensionSettings.Visible;

			this.chkBoxUseDefaultMember.Visible = this.isOlapDimension;
			this.chkBoxUseDefaultMember.Checked = this._currentDimensionSettings.UseDefaultMember;
			// Moves the box below Visible; with the designer values (Y 80, height 17) it lands at
			// 80 + 17 + 6 = 103.
			if (this.chkBoxUseDefaultMember.Visible)
			{
				this.chkBoxUseDefaultMember.Location = new Point(chkBoxUseDefaultMember.Location.X,
					chkBoxUseDefaultMember.Location.Y + this.chkBoxUseDefaultMember.Height + CheckBoxesSpacing);
			}//end - if

			// Numeric sorting is offered only for OLAP dimensions that are not time dimensions.
			this.chkBoxTreatAsNumeric.Visible = this.isOlapDimension && !isOlapTimeDimension;
			this.chkBoxTreatAsNumeric.Checked = this._currentDimensionSettings.TreatMembersAsNumericWhenSorting;
			// Treat As Numeric is visible only when Use Default Member is, so it stacks under that
			// box: 103 + 17 + 6 = 126 with the designer values.
			if (this.chkBoxUseDefaultMember.Visible)
			{
				this.chkBoxTreatAsNumeric.Location = new Point(chkBoxTreatAsNumeric.Location.X,
					chkBoxUseDefaultMember.Location.Y + this.chkBoxTreatAsNumeric.Height + CheckBoxesSpacing);
			}//end - if

			// Only OLAP time dimensions get the culture picker, preset to the stored culture.
			if (isOlapTimeDimension)
			{
				this.ActivateCulturesComboBox(_currentDimensionSettings.Culture);
			}//end - if

			return result.SUCCESS;
		}

		/// <summary>
		/// When descriptive joins are unsupported, Default is forced and every join control is
		/// locked. Otherwise From other is checked first, and EditInitializeCaptionsComboBoxes
		/// switches back to Default if no join is stored.
		/// </summary>
		private result EditInitializeCaptions()
		{
			if (!this._currentDimensionSettings.SupportDescriptiveJoin)
			{
				this.rdBtnDefault.Enabled = true;
				this.rdBtnDefault.Checked = true;
				this.rdBtnFromOtherDataSource.Checked = false;
				this.rdBtnFromOtherDataSource.Enabled = false;
				this.cmbBoxTable.Enabled = false;
				this.cmbBoxEqualityColumnName.Enabled = false;
				this.cmbBoxCaptionColumnName.Enabled = false;
				return result.SUCCESS;
			}//end - if

			this.rdBtnDefault.Checked = false;
			this.rdBtnFromOtherDataSource.Checked = true;
			this.rdBtnFromOtherDataSource.Enabled = true;

			this.EditInitializeCaptionsComboBoxes();
			return result.SUCCESS;
		}

		/// <summary>
		/// OLAP dimensions or settings that forbid measure changes get every box disabled and
		/// unticked. Numeric dimensions get all six boxes and others only Count and Distinct Count;
		/// the stored flags are then ticked.
		/// </summary>
		private result EditInitializeAggregatingMeasures()
		{
			if (!this._currentDimensionSettings.SupportMeasureModification || this.isOlapDimension)
			{
				this.NotSupportedAggregation();
				return result.SUCCESS;
			}//end - if

			if (this._currentDimensionSettings.IsNumeric)
			{
				this.NumericAggregation();
				this.CheckAggregatingMeasures();
				return result.SUCCESS;
			}//end - if

			//textual:
			this.TextualAggregation();
			this.CheckAggregatingMeasures();
			return result.SUCCESS;
		} // EditInitializeAggregatingMeasures

		private result NewInitializeGeneralSettings()
		{
			lblCaption.Enabled  = true;
			cmbBoxBaseColumn.Enabled = true;
			chkBoxVisible.Enabled = true;

			return result.SUCCESS;
		}

		/// <summary>
		/// Caption choices stay locked in NEW mode until a base column is picked, at which point
		/// UpdateCaptionsAppearanceForNew unlocks them.
		/// </summary>
		private result NewInitializeCaptions()
		{
			rdBtnDefault.Enabled = false;
			rdBtnFromOtherDataSource.Enabled = false;
			cmbBoxTable.Enabled = false;
			cmbBoxEqualityColumnName.Enabled = false;
			cmbBoxCaptionColumnName.Enabled = false;

			return result.SUCCESS;
		}

		/// <summary>
		/// Measures are cleared and locked until a base column is picked and its type is known.
		/// </summary>
		private result NewInitializeAggregatingMeasures()
		{
			chkBoxCount.Checked = false;
			chkBoxDistinctCount.Checked = false;
			chkBoxSum.Checked = false;
			chkBoxAverage.Checked = false;
			chkBoxMin.Checked = false;
			chkBoxMax.Checked = false;
			chkBoxCount.Enabled = false;
			chkBoxDistinctCount.Enabled = false;
			chkBoxSum.Enabled = false;
			chkBoxAverage.Enabled = false;
			chkBoxMin.Enabled = false;
			chkBoxMax.Enabled = false;

			return result.SUCCESS;
		}

		private void InitializeBackgroundWorker()
		{
			this.bwDBConnect = new BackgroundWorker();
			this.bwDBConnect.WorkerReportsProgress = false;
			this.bwDBConnect.WorkerSupportsCancellation = false;

			this.bwDBConnect.DoWork += new DoWorkEventHandler(BwDBConnectDoWork);
			this.bwDBConnect.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BwDBConnectRunWorkerCompleted);
		}
		#endregion Initialization

		#region DB Manipulations

		/// <summary>
		/// Creates and connects the DB only once; after a failed Connect the flag stays false, so
		/// the next call builds a new DB and tries again.
		/// </summary>
		private result ConnectToDB()
		{
			if (!isConnectedToDB)
			{
				this.db = new LanveRel.InformationSourceManager.DB(this._currentDimensionSettings.Datasource, 
					Prism.Runtime.AES.ApplicationInstance.Instance.ActiveEnvironment);
				if (!db.Connect())
				{
					return result.FAIL;
				}//end - if
				isConnectedToDB = true;
			}
			return result.SUCCESS;
		}

		/// <summary>
		/// Returns silently when the connection fails, leaving Schema null; every caller checks
		/// Schema before using it.
		/// </summary>
		private void InitSchemaFromDB()
		{
			if (this.Schema != null)
				return;

			if (!isConnectedToDB)
			{
				this.ConnectToDB();
			}//end - if

			if (!isConnectedToDB)
			{
				return;
			}//end - if

			// The schema is looked up by the dimension's own table name.
			this.Schema = this.db.GetTable(this._currentDimensionSettings.Datasource.DataSource.TableSchema.TableName);
		} // InitSchemaFromDB

		#endregion DB Manipulations

		#region Saving Changes

		/// <summary>
		/// Rejects empty or whitespace-only captions and captions used by another dimension of the
		/// data source. In edit mode an unchanged caption passes at once, so renaming "Region " to
		/// "Region" succeeds.
		/// </summary>
		private result ValidateCaptionName()
		{
			if ((txtBoxCaption.Text == null) ||
				(txtBoxCaption.Text.Trim().Length == 0))
			{
				this._env.FrameManager.ShowMessageBox("Missing caption name.\nPlease enter a valid name.", "Saving error", 
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return result.FAIL;
			}//end - if

			// Writing the trimmed text back raises TextChanged, which re-enables Apply in edit
			// mode; ValidateAndSaveDimensionSettings disables it again only after a successful
			// save.
			txtBoxCaption.Text = txtBoxCaption.Text.TrimStart().TrimEnd();

			if ((this.mode == modes.EDIT) && 
				(txtBoxCaption.Text == this._currentDimensionSettings.Caption))
			{
				return result.SUCCESS;
			}//end - if

			bool captionNameAlreadyExists = false;
			for (int i = 0; 
				(!captionNameAlreadyExists) && (i < this.currentDimensions.Count); 
				i++)
			{
				// The second test skips the dimension's own stored caption. Example: with
				// dimensions Region and Country, renaming Region to Country fails.
				if ((currentDimensions[i].Caption == txtBoxCaption.Text) && 
					(currentDimensions[i].Caption != _currentDimensionSettings.Caption))
				{
					captionNameAlreadyExists = true;
				}//end - if
			}//end - for i

			if (captionNameAlreadyExists)
			{
				this._env.FrameManager.ShowMessageBox("The Caption name already exists.\nPlease enter a valid name.", 
					"Notice", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return result.FAIL;
			}//end - if

			return result.SUCCESS;
		}

		/// <summary>
		/// Copies the general settings back, following the same visibility rules as
		/// EditInitializeGeneralSettings: culture only for OLAP time dimensions, default member for
		/// any OLAP dimension, numeric sort only for OLAP non-time ones.
		/// </summary>
		private void SaveGeneralSettings()
		{
			_currentDimensionSettings.Caption	  = this.txtBoxCaption.Text;
			_currentDimensionSettings.BaseColumn  = this.cmbBoxBaseColumn.Text;
			_currentDimensionSettings.Visible	  = this.chkBoxVisible.Checked;

			if (this.isOlapTimeDimension)
			{
				this._currentDimensionSettings.Culture = this.Culture;
			}//end - if

			if (this.isOlapDimension)
			{
				this._currentDimensionSettings.UseDefaultMember = this.chkBoxUseDefaultMember.Checked;
				if (!this.isOlapTimeDimension)
				{
					this._currentDimensionSettings.TreatMembersAsNumericWhenSorting = this.chkBoxTreatAsNumeric.Checked;
				}//end - if
			}//end - if
		}

		/// <summary>
		/// Builds the flag set by OR-ing the flag of each ticked box; for example Count and Sum
		/// ticked gives Count | Sum. A ticked box counts even when disabled, and the byte casts
		/// assume every AggTypes flag fits in one byte.
		/// </summary>
		private void SaveAggregatingMeasures()
		{
			_currentDimensionSettings.AggregatingMeasures = (AggTypes) (byte) (
				(((this.chkBoxCount.Checked)			? (byte)AggTypes.Count : 0) | 
				 ((this.chkBoxDistinctCount.Checked)	? (byte)AggTypes.DistinctCount : 0) | 
				 ((this.chkBoxSum.Checked)				? (byte)AggTypes.Sum : 0) | 
				 ((this.chkBoxAverage.Checked)			? (byte)AggTypes.Average : 0) | 
				 ((this.chkBoxMin.Checked)				? (byte)AggTypes.Min : 0) |
				 ((this.chkBoxMax.Checked)				? (byte)AggTypes.Max : 0)));
		}

		/// <summary>
		/// A join is stored only when From other is selected and all three combos are enabled. Any
		/// other state clears the join, for example a table with fewer than two columns.
		/// </summary>
		private void SaveCaptionsGroup()
		{
			if (rdBtnFromOtherDataSource.Checked && 
				cmbBoxTable.Enabled && cmbBoxTable.Text != null && 
				cmbBoxEqualityColumnName.Enabled && cmbBoxEqualityColumnName.Text != null && 
				cmbBoxCaptionColumnName.Enabled && cmbBoxCaptionColumnName.Text != null)
			{
				if (this._currentDimensionSettings.DescriptiveJoin == null)
				{
					// The join object is created on first use and later reused, so only its three
					// names change.
					this._currentDimensionSettings.DescriptiveJoin = new DescriptiveJoin(this._currentDimensionSettings);
				}//end - if

				_currentDimensionSettings.DescriptiveJoin.Table = cmbBoxTable.Text;
				_currentDimensionSettings.DescriptiveJoin.IDColumn = cmbBoxEqualityColumnName.Text;
				_currentDimensionSettings.DescriptiveJoin.CaptionColumn = cmbBoxCaptionColumnName.Text;
			}
			else
			{
				_currentDimensionSettings.DescriptiveJoin = null;
			} // end - if else
		}

		/// <summary>
		/// Validation runs first so that a rejected caption leaves the settings untouched; the
		/// callers then run Update themselves.
		/// </summary>
		private result ValidateAndSaveDimensionSettings()
		{
			if (this.ValidateCaptionName() == result.FAIL)
			{
				return result.FAIL;
			}//end - if

			this.SaveGeneralSettings();

			this.SaveCaptionsGroup();

			this.SaveAggregatingMeasures();

			this.btnApply.Enabled = false;

			return result.SUCCESS;
		}

		#endregion Saving Changes

		#region Populating DialogElements

		/// <summary>
		/// The inverse of SaveAggregatingMeasures: each box is ticked when its bit is set, so a
		/// stored Count | Max ticks Count and Max and clears the rest.
		/// </summary>
		private void CheckAggregatingMeasures()
		{
			this.chkBoxCount.Checked			= ((((byte)this._currentDimensionSettings.AggregatingMeasures & (byte)AggTypes.Count) == 0) ? false : true);
			this.chkBoxDistinctCount.Checked	= ((((byte)this._currentDimensionSettings.AggregatingMeasures & (byte)AggTypes.DistinctCount) == 0) ? false : true);
			this.chkBoxSum.Checked				= ((((byte)this._currentDimensionSettings.AggregatingMeasures & (byte)AggTypes.Sum) == 0) ? false : true);
			this.chkBoxAverage.Checked			= ((((byte)this._currentDimensionSettings.AggregatingMeasures & (byte)AggTypes.Average) == 0) ? false : true);
			this.chkBoxMin.Checked				= ((((byte)this._currentDimensionSettings.AggregatingMeasures & (byte)AggTypes.Min) == 0) ? false : true);
			this.chkBoxMax.Checked				= ((((byte)this._currentDimensionSettings.AggregatingMeasures & (byte)AggTypes.Max) == 0) ? false : true);
		} // CheckAggregatingMeasures

		/// <summary>
		/// Text-like columns support only counting measures.
		/// </summary>
		private void TextualAggregation()
		{
			this.chkBoxCount.Enabled			= true;
			this.chkBoxDistinctCount.Enabled	= true;
			this.chkBoxSum.Enabled				= false;
			this.chkBoxAverage.Enabled			= false;
			this.chkBoxMin.Enabled				= false;
			this.chkBoxMax.Enabled				= false;
		} // TextualAggregation

		private void NumericAggregation()
		{
			this.chkBoxCount.Enabled			= true;
			this.chkBoxDistinctCount.Enabled	= true;
			this.chkBoxSum.Enabled				= true;
			this.chkBoxAverage.Enabled			= true;
			this.chkBoxMin.Enabled				= true;
			this.chkBoxMax.Enabled				= true;
		} // NumericAggregation

		private void NotSupportedAggregation()
		{
			this.chkBoxCount.Enabled			= false;
			this.chkBoxDistinctCount.Enabled	= false;
			this.chkBoxSum.Enabled				= false;
			this.chkBoxAverage.Enabled			= false;
			this.chkBoxMin.Enabled				= false;
			this.chkBoxMax.Enabled				= false;
		} // NotSupportedAggregation

		/// <summary>
		/// Edit-mode reaction to a new base column: only which boxes are enabled changes, not their
		/// ticks. A missing schema or unknown column name leaves the boxes as they are.
		/// </summary>
		private void PopulateAggregatingMeasuresByColumnName(string columnName)
		{
			this.InitSchemaFromDB();
			if (this.Schema == null)
			{
				return;
			}//end - if

			int index = this.Schema.DataColumns.IndexOf(columnName);
			if (index < 0)
			{
				return;
			} // end - if

			if (this.Schema.DataColumns[index].IsNumeric)
			{
				this.NumericAggregation();
			}
			else
			{
				// Date-time columns are treated like text here, with Count and Distinct Count
				// only.
				if (this.Schema.DataColumns[index].IsText ||
					this.Schema.DataColumns[index].IsDateTime)
				{
					this.TextualAggregation();
				}
				else
				{
					this.NotSupportedAggregation();
				}//end - if else I
			}//end - if else II
		} // PopulateAggregatingMeasuresByColumnName


		/// <summary>
		/// Lists every table in the database except the dimension's own, sorted, and selects the
		/// stored join table, or the first one when there is no join. Returns FAIL with the list
		/// untouched when no connection can be made.
		/// </summary>
		private result PopulateTableCmbBoxFromDB()
		{
			this.lblLoadingTable.Visible = true;

			this.ConnectToDB();
			if (!isConnectedToDB)
			{
				this.lblLoadingTable.Visible = false;
				return result.FAIL;
			}//end - if

			List<string> list = new List<string>();

			for (int i = 0; i < this.db.Tables.Count; i++)
			{
				if (this.db.Tables[i].TableName != this._currentDimensionSettings.Datasource.DataSource.TableSchema.TableName)
				{
					list.Add(this.db.Tables[i].TableName);
				}//end - if
			}//end - for i

			list.Sort();

			this.cmbBoxTable.Items.Clear();
			foreach (string s in list)
			{
				this.cmbBoxTable.Items.Add(s);
			}//end - for each s

			if (list.Count > 0)
			{
				if (this._currentDimensionSettings.DescriptiveJoin != null)
				{
					// The table combo is enabled here only when a join already exists; callers set
					// the enabled state themselves otherwise.
					this.cmbBoxTable.Text = this._currentDimensionSettings.DescriptiveJoin.Table;
					this.cmbBoxTable.Enabled = true;
				}
				else
				{
					this.cmbBoxTable.Text = list[0];
				}//end - else
			}//end - if

			this.lblLoadingTable.Visible = false;

			return result.SUCCESS;
		} // PopulateTableCmbBoxFromDB

		/// <summary>
		/// Shows the stored join table as the only item, without a database query; does nothing
		/// when there is no join.
		/// </summary>
		private result PopulateTableCmbBoxFirstTime()
		{
			if (this._currentDimensionSettings.DescriptiveJoin != null)
			{
				this.cmbBoxTable.Items.Clear();
				this.cmbBoxTable.Items.Add(this._currentDimensionSettings.DescriptiveJoin.Table);
				this.cmbBoxTable.Text = this._currentDimensionSettings.DescriptiveJoin.Table;
				this.cmbBoxTable.Enabled = true;
			}//end - if

			return result.SUCCESS;
		}

		/// <summary>
		/// Fills both column combos with the sorted columns of the table named in cmbBoxTable and
		/// keeps previous choices when they still exist. Example: columns Code, Id, Name with no
		/// previous choice give equality Code and caption Id; had equality been Id, caption would
		/// default to Code.
		/// </summary>
		private result PopulateEqualityAndCaptionColumnNameCmbBoxesFromDB()
		{
			this.ConnectToDB();

			if (!isConnectedToDB)
			{
				return result.FAIL;
			}//end - if

			string str = cmbBoxTable.Text;

			List<string> list = new List<string>();

			ITableSchema ts = db.GetTable(str);
			if (ts == null)
			{
				return result.FAIL;
			}//end - if

			for (int i = 0; i < ts.DataColumns.Count; i++)
			{
				list.Add(ts.DataColumns[i].Name);
			}//end - for i

			list.Sort();

			string prevEquality = cmbBoxEqualityColumnName.Text;
			string prevCaption = cmbBoxCaptionColumnName.Text;

			cmbBoxEqualityColumnName.Items.Clear();
			cmbBoxCaptionColumnName.Items.Clear();

			// At least two columns are needed so that the equality and caption columns can differ;
			// otherwise both combos are cleared and disabled.
			if (list.Count > 1)
			{
				foreach (string s in list)
				{
					cmbBoxEqualityColumnName.Items.Add(s);
					cmbBoxCaptionColumnName.Items.Add(s);
				}//end - for each s
				cmbBoxEqualityColumnName.Text = list.Contains(prevEquality) ? prevEquality : list[0];
				string defaultCaption = (cmbBoxEqualityColumnName.Text == list[1]) ? list[0] : list[1];
				// A previous caption equal to the new equality column is replaced by the default,
				// so the two never start the same.
				cmbBoxCaptionColumnName.Text = (list.Contains(prevCaption) && prevCaption != cmbBoxEqualityColumnName.Text) ? prevCaption : defaultCaption;
				cmbBoxEqualityColumnName.Enabled = true;
				cmbBoxCaptionColumnName.Enabled = true;
			}
			else
			{
				cmbBoxEqualityColumnName.Items.Clear();
				cmbBoxCaptionColumnName.Items.Clear();
				cmbBoxEqualityColumnName.Enabled = false;
				cmbBoxCaptionColumnName.Enabled = false;
			}//end - if else

			return result.SUCCESS;
		}

		/// <summary>
		/// Shows the stored ID and caption columns as single items, without a database query, but
		/// only when the table combo is enabled, has items and shows the stored join table.
		/// </summary>
		private result PopulateEqualityAndCaptionColumnNameCmbBoxesFirstTime()
		{
			if ((cmbBoxTable.Items.Count == 0) || 
					(!cmbBoxTable.Enabled))
			{
				return result.SUCCESS;
			}//end - if

			if ((_currentDimensionSettings.DescriptiveJoin != null) && 
				(this._currentDimensionSettings.DescriptiveJoin.Table == cmbBoxTable.Text))
			{
				cmbBoxEqualityColumnName.Items.Clear();
				cmbBoxEqualityColumnName.Items.Add(this._currentDimensionSettings.DescriptiveJoin.IDColumn);
				cmbBoxEqualityColumnName.Text = this._currentDimensionSettings.DescriptiveJoin.IDColumn;
				cmbBoxEqualityColumnName.Enabled = true;
				
				cmbBoxCaptionColumnName.Items.Clear();
				cmbBoxCaptionColumnName.Items.Add(this._currentDimensionSettings.DescriptiveJoin.CaptionColumn);
				cmbBoxCaptionColumnName.Text = this._currentDimensionSettings.DescriptiveJoin.CaptionColumn;
				cmbBoxCaptionColumnName.Enabled = true;
				return result.SUCCESS;
			}//end - if

			return result.SUCCESS;
		}

		/// <summary>
		/// Returns SUCCESS with the combo untouched when no schema can be loaded. In NEW mode any
		/// column not used by a dimension is listed; in EDIT mode the stored column is listed
		/// first, followed by unused columns of the same kind.
		/// </summary>
		private result PopulateBaseColumnComboBoxFromDB()
		{
			this.InitSchemaFromDB();
			if (this.Schema == null)
			{
				return result.SUCCESS;
			}//end - if
			
			bool datetimeBC = this._currentDimensionSettings.IsTime;
			bool numericBC = this._currentDimensionSettings.IsNumeric;
			// A column counts as text only when it is neither numeric nor time, so all three flags
			// must match the stored kind.
			bool textBC = (!this._currentDimensionSettings.IsNumeric && 
				!this._currentDimensionSettings.IsTime);

			List<string> list = new List<string>();

			if (this.mode == modes.EDIT)
			{
				// The current dimension's own column is used by a dimension and would be filtered
				// out below, so it is added here. Example: base Price, with Qty used elsewhere and
				// Name text, lists only Price.
				list.Add(_currentDimensionSettings.BaseColumn);
			}//end - if

			for (int i = 0; i < this.Schema.DataColumns.Count; i++)
			{
				if ((mode == modes.NEW || 
					(this.Schema.DataColumns[i].IsDateTime == datetimeBC && 
					this.Schema.DataColumns[i].IsNumeric == numericBC && 
					this.Schema.DataColumns[i].IsText == textBC)))
				{
					bool baseColumnAlreadyExists = false;
					for (int j = 0;
						(!baseColumnAlreadyExists) &&
						(j < this.currentDimensions.Count); j++)
					{
						baseColumnAlreadyExists = false;
						if (this.currentDimensions[j].BaseColumn == this.Schema.DataColumns[i].Name)
						{
							baseColumnAlreadyExists = true;
						}//end - if
					}//end - for j

					if (!baseColumnAlreadyExists)
					{
						if (!list.Contains(this.Schema.DataColumns[i].Name))
						{
							list.Add(this.Schema.DataColumns[i].Name);
						}//end - if
					}//end - if
				}//end - if
			}//end - for i

			cmbBoxBaseColumn.Items.Clear();
			list.Sort();
			foreach (string s in list)
			{
				this.cmbBoxBaseColumn.Items.Add(s);
			}//end - for each s

			// BaseColumnIsOpen is raised only after this assignment, so any selection event it
			// raises finds the flag false and is ignored.
			this.cmbBoxBaseColumn.SelectedItem = (object) this._currentDimensionSettings.BaseColumn;
			this.BaseColumnIsOpen = true;

			return result.SUCCESS;
		} // PopulateBaseColumnComboBoxFromDB

		/// <summary>
		/// Shows the stored base column as the only item, and only while the combo is empty.
		/// </summary>
		private result PopulateBaseColumnComboBoxFirstTime()
		{
			if (cmbBoxBaseColumn.Text == null || 
				cmbBoxBaseColumn.Text.Length == 0)
			{
				cmbBoxBaseColumn.Items.Clear();
				cmbBoxBaseColumn.Items.Add(_currentDimensionSettings.BaseColumn);
				cmbBoxBaseColumn.Text = _currentDimensionSettings.BaseColumn; 
			}

			return result.SUCCESS;
		}

		#endregion Populating DialogElements

		#region Based on base column change updates

		/// <summary>
		/// Does nothing until a connection exists. The text and numeric checks come first, so the
		/// measure-modification flag only matters for columns that are neither text nor numeric;
		/// such columns also force Default captions.
		/// </summary>
		private void UpdateAggregatingMeasuresAppearance()
		{
			if (!this.isConnectedToDB)
				return;

			this.InitSchemaFromDB();
			if (this.Schema == null)
				return;

			for (int i = 0; i < this.Schema.DataColumns.Count; i++)
			{
				if (this.Schema.DataColumns[i].Name == this.cmbBoxBaseColumn.Text)
				{
					if (this.Schema.DataColumns[i].IsText)
					{
						TextualAggregation();
						return;
					}
					else if (this.Schema.DataColumns[i].IsNumeric)
					{
						NumericAggregation();
						return;
					}
					else if (this.Schema.DataColumns[i].IsDateTime || 
						!this._currentDimensionSettings.SupportMeasureModification)
					{
						NotSupportedAggregation();
						rdBtnDefault.Checked = true;
						this.rdBtnFromOtherDataSource.Enabled = false;
						cmbBoxTable.Enabled = false;
						cmbBoxEqualityColumnName.Enabled = false;
						cmbBoxCaptionColumnName.Enabled = false;
						return;
					}//end - if else I
				}//end - if
			}//end - for i

		} // UpdateAggregatingMeasuresAppearance

		/// <summary>
		/// NEW-mode setup after a base column is chosen: it stores the schema column on the
		/// settings, then unlocks the radio buttons when joins are supported. It also preloads the
		/// table and column lists but keeps them disabled until From other is picked.
		/// </summary>
		private void UpdateCaptionsAppearanceForNew()
		{
			if (!this.isConnectedToDB)
			{
				return;
			}//end - if

			this.InitSchemaFromDB();
			if (this.Schema == null)
			{
				return;
			}//end - if
			// Column is assigned before SupportDescriptiveJoin is read below.
			this._currentDimensionSettings.Column = this.Schema.DataColumns[this.Schema.DataColumns.IndexOf(this.cmbBoxBaseColumn.Text)];

			if (!_currentDimensionSettings.SupportDescriptiveJoin)
			{
				this.rdBtnDefault.Enabled = true;
				this.rdBtnFromOtherDataSource.Enabled = false;
				cmbBoxTable.Enabled = false;
				cmbBoxEqualityColumnName.Enabled = false;
				cmbBoxCaptionColumnName.Enabled = false;
				rdBtnDefault.Checked = true;
			}
			else
			{
				rdBtnDefault.Enabled = true;
				rdBtnFromOtherDataSource.Enabled = true;
				// Default is checked before the lists are filled because, with events enabled, its
				// handler clears all three lists and the join.
				rdBtnDefault.Checked = true;

				this.PopulateTableCmbBoxFromDB();
				this.PopulateEqualityAndCaptionColumnNameCmbBoxesFromDB();

				this.cmbBoxTable.Enabled = false;
				this.cmbBoxEqualityColumnName.Enabled = false;
				this.cmbBoxCaptionColumnName.Enabled = false;
			}//end - if else
		} // UpdateCaptionsAppearanceForNew

		private void UpdateAggregatingMeasuresForNew()
		{
			this.UpdateAggregatingMeasuresAppearance();
		} // UpdateAggregatingMeasuresForNew

		#endregion Based on base column change updates

		#region Culture manipulations

		/// <summary>
		/// Appends the display names of all specific cultures in sorted order and selects the
		/// current culture.
		/// </summary>
		private void PopulateCulturesComboBox()
		{
			CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

			List<string> list = new List<string>();
			for (int i = 0; i < cultures.Length; i++)
			{
				list.Add(cultures[i].DisplayName);
			}//end - for i

			list.Sort();
			foreach (string s in list)
			{
				this.cmbBoxCulture.Items.Add(s);
			}//end - for each s

			this.cmbBoxCulture.Text = System.Globalization.CultureInfo.CurrentCulture.DisplayName;
		}

		private void ActivateCulturesComboBox(CultureInfo selectedCulture)
		{
			// The list is filled before the setter runs so that the chosen display name can be
			// found among the items.
			this.PopulateCulturesComboBox();
			this.Culture = selectedCulture;

			lblCulture.Visible = true;
			this.cmbBoxCulture.Visible = true;
		}

		#endregion Culture manipulations

		#region Appearance Utilities

		/// <summary>
		/// Moves aggregation up into the time group's slot and sizes the view for that. With the
		/// designer values the gap is 576 - (483 + 75) = 18, the buttons move to 271 + 75 + 18 =
		/// 364 and the height becomes 612 - 206 = 406; the time group, now at 483, falls outside
		/// that height.
		/// </summary>
		private void SwapPlacesTimeAndAggregationGroups()
		{
			//init Y distance between aggregation group box and ok button
			int verticalDistanceOKButton = btnOK.Location.Y - 
				(grpBoxAggregationMeasures.Location.Y + grpBoxAggregationMeasures.Height);

			//Swap places
			int shift = grpBoxTimePreferences.Location.Y + grpBoxAggregationMeasures.Height + verticalDistanceOKButton;
			Point pTmp = this.grpBoxTimePreferences.Location;
			this.grpBoxTimePreferences.Location = this.grpBoxAggregationMeasures.Location;
			this.grpBoxAggregationMeasures.Location = pTmp;

			//move buttons
			btnOK.Location = new Point(btnOK.Location.X, shift);
			btnApply.Location = new Point(btnApply.Location.X, shift);
			btnCancel.Location = new Point(btnCancel.Location.X, shift);

			//resize form
			int bias = (grpBoxTimePreferences.Location.Y < grpBoxAggregationMeasures.Location.Y)? 1 : -1;
			ViewDefaultSize = MinSize = MaxSize = new Size(MaxSize.Width, MaxSize.Height + 
				this.grpBoxTimePreferences.Height * bias);
		}

		/// <summary>
		/// OLAP layout: hides captions and aggregation and grows General Settings by one row per
		/// visible option. The row gap is 103 - 97 = 6 with the designer values, which is why this
		/// must run after EditInitializeGeneralSettings has moved the boxes.
		/// </summary>
		private void SetDialogDimensionForOlap()
		{
			this.grpBoxCaptions.Visible = this.grpBoxAggregationMeasures.Visible = false;
			int oldDistance = this.chkBoxUseDefaultMember.Top - this.chkBoxVisible.Bottom;
			if (this.chkBoxUseDefaultMember.Visible)
			{
				grpBoxGeneralSettings.Height += chkBoxUseDefaultMember.Height + oldDistance;
			}//end - if
			if (this.chkBoxTreatAsNumeric.Visible)
			{
				grpBoxGeneralSettings.Height += chkBoxTreatAsNumeric.Height + oldDistance;
			}//end - if

			this.grpBoxGeneralSettings.Visible = true;
			int verticalDistanceOKButton = btnOK.Location.Y - (grpBoxAggregationMeasures.Location.Y + grpBoxAggregationMeasures.Height);
			int shift = grpBoxGeneralSettings.Bottom + verticalDistanceOKButton;
			btnOK.Location = new Point(btnOK.Location.X, shift);
			btnApply.Location = new Point(btnApply.Location.X, shift);
			btnCancel.Location = new Point(btnCancel.Location.X, shift);

			// With the designer values the height is 612 - 138 - 206 - 75 = 193, plus 23 when
			// Treat As Numeric is shown.
			int height = MaxSize.Height - grpBoxCaptions.Height - grpBoxTimePreferences.Height - grpBoxAggregationMeasures.Height;
			if (this.chkBoxTreatAsNumeric.Visible)
			{
				height += chkBoxTreatAsNumeric.Height + oldDistance;
			}//end - if
			int width = MaxSize.Width;
			ViewDefaultSize = MinSize = MaxSize = new Size(width, height);
		}

		#endregion Appearance Utilities

		#region Dialog Modes

		/// <summary>
		/// NEW mode sets no background worker and no layout change; events are enabled only after
		/// every control has been preset.
		/// </summary>
		private result NewDimension()
		{

			this.InitializeTitle();
			this.NewInitializeGeneralSettings();
			this.NewInitializeCaptions();
			this.NewInitializeAggregatingMeasures();

			this.eventsEnable = true;
			return result.SUCCESS;
		}

		/// <summary>
		/// Order matters: the general settings position the OLAP boxes before
		/// InitializeGroupBoxAppearance measures them, and the aggregation setup runs before the
		/// appearance step overrides Count and Distinct Count.
		/// </summary>
		private result ExistingDimension()
		{
			this.InitializeBackgroundWorker();
			this.InitializeTitle();
			this.EditInitializeGeneralSettings();
			this.EditInitializeCaptions();
			this.EditInitializeAggregatingMeasures();
			this.InitializeGroupBoxAppearance();

			this.eventsEnable = true;
			return result.SUCCESS;
		}

		#endregion Dialog Modes

		#endregion Private Methods

		#region Forembasement event handlers

		/// <summary>
		/// Acts only when this option becomes checked: it unlocks the three combos and loads the
		/// table list and then the columns of the selected table.
		/// </summary>
		private void rdBtnFromOtherDataSource_CheckedChanged(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			if (this.rdBtnFromOtherDataSource.Checked)
			{
				if (this.mode == modes.EDIT)
				{
					btnApply.Enabled = true;
				}//end - if

				this.cmbBoxTable.Enabled = true;
				this.cmbBoxEqualityColumnName.Enabled = true;
				this.cmbBoxCaptionColumnName.Enabled = true;

				this.lblLoadingTable.Visible = true;
				this.PopulateTableCmbBoxFromDB();
				this.lblLoadingTable.Visible = false;

				this.lblLoadingEquality.Visible = true;
				this.lblLoadingCaption.Visible = true;
				this.PopulateEqualityAndCaptionColumnNameCmbBoxesFromDB();
				this.lblLoadingEquality.Visible = false;
				this.lblLoadingCaption.Visible = false;
			}//end - if
		}

		/// <summary>
		/// Runs whenever Default's checked state changes, including when it is unchecked because
		/// the other option was chosen. It empties the three lists and removes the join from the
		/// settings at once, not on save.
		/// </summary>
		private void rdBtnDefault_CheckedChanged(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			this.cmbBoxTable.Enabled = false;
			this.cmbBoxEqualityColumnName.Enabled = false;
			this.cmbBoxCaptionColumnName.Enabled = false;

			this.cmbBoxTable.Items.Clear();
			this.cmbBoxEqualityColumnName.Items.Clear();
			this.cmbBoxCaptionColumnName.Items.Clear();
			_currentDimensionSettings.DescriptiveJoin = null;
		}

		private void cmbBoxBaseColumn_TextChanged(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if
			
			if (this.mode == modes.EDIT)
			{
				btnApply.Enabled = true;
			}//end - if
		}

		/// <summary>
		/// Requeries on every drop-down; DoEvents lets the loading label and wait cursor paint
		/// before the synchronous query.
		/// </summary>
		private void cmbBoxBaseColumn_DropDown(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			this.Cursor = Cursors.WaitCursor;
			this.lblLoadingBase.Visible = true;
			Application.DoEvents();

			this.PopulateBaseColumnComboBoxFromDB();

			this.lblLoadingBase.Visible = false;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Gated by BaseColumnIsOpen instead of eventsEnable, so only the first selection after a
		/// database refill is processed. In NEW mode captions and measures are rebuilt and the
		/// state becomes ALL; in EDIT mode only measure availability is recomputed.
		/// </summary>
		private void cmbBoxBaseColumn_SelectedValueChanged(object sender, EventArgs e)
		{
			if (BaseColumnIsOpen)
			{
				BaseColumnIsOpen = false;

				if (!this.isConnectedToDB || cmbBoxBaseColumn.Text.Length == 0)
				{
					return;
				}//end - if


				if (this.mode == modes.NEW)
				{
					if (currState == states.GENERAL_SETTINGS)
					{
						this.UpdateCaptionsAppearanceForNew();
						this.UpdateAggregatingMeasuresForNew();
						currState = states.ALL;
					}
					else
					{
						if (currState == states.ALL)
						{
							this.UpdateCaptionsAppearanceForNew();
							this.UpdateAggregatingMeasuresForNew();
						}//end - if
					}//end - if else
				}
				else
				{
					this.PopulateAggregatingMeasuresByColumnName(cmbBoxBaseColumn.Text);
				}//end - if else
			}
		}

		/// <summary>
		/// Reduces the list to the committed table and reloads both column lists for it.
		/// SelectedItem holds the new choice, and Text is used when nothing is selected.
		/// </summary>
		private void cmbBoxTable_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (!this.eventsEnable)
			{
				return;
			}//end - if

			if (cmbBoxTable.Text == null || cmbBoxTable.Text.Length == 0)
			{
				return;
			}//end - if

			string temp = (cmbBoxTable.SelectedItem != null) ? cmbBoxTable.SelectedItem.ToString() : cmbBoxTable.Text;
			cmbBoxTable.Items.Clear();
			cmbBoxTable.Items.Add(temp);
			cmbBoxTable.Text = temp;
			cmbBoxTable.Enabled = true;

			this.PopulateEqualityAndCaptionColumnNameCmbBoxesFromDB();
		}

		/// <summary>
		/// Both lists are reloaded; the table list reselects the stored join table, or the first
		/// table.
		/// </summary>
		private void cmbBoxTable_DropDown(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			this.Cursor = Cursors.WaitCursor;
			this.lblLoadingTable.Visible = true;
			Application.DoEvents();

			this.PopulateTableCmbBoxFromDB();
			this.PopulateEqualityAndCaptionColumnNameCmbBoxesFromDB();

			this.lblLoadingTable.Visible = false;
			this.Cursor = Cursors.Default;
		}

		private void cmbBoxTable_TextChanged(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			if (this.mode == modes.EDIT)
			{
				btnApply.Enabled = true;
			}//end - if
		}

		private void cmbBoxTable_ValueMemberChanged(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			if (this.mode == modes.EDIT)
			{
				btnApply.Enabled = true;
			}//end - if
		}

		/// <summary>
		/// Keeps the two column choices different: if the caption equals the new equality column,
		/// the caption moves to the first other item in its list.
		/// </summary>
		private void cmbBoxEqualityColumnName_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if
			if (this.cmbBoxCaptionColumnName.Text == this.cmbBoxEqualityColumnName.Text)
			{
				for (int i = 0; i < this.cmbBoxCaptionColumnName.Items.Count; i++)
				{
					if (this.cmbBoxCaptionColumnName.Items[i].ToString() != this.cmbBoxEqualityColumnName.Text)
					{
						this.cmbBoxCaptionColumnName.Text = this.cmbBoxCaptionColumnName.Items[i].ToString();
						return;
					} // end - if
				} // end - for i
			}//end - if
		}

		/// <summary>
		/// Reloads both column lists from the table selected in cmbBoxTable, keeping the current
		/// choices when they still exist.
		/// </summary>
		private void cmbBoxEqualityColumnName_DropDown(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			this.Cursor = Cursors.WaitCursor;
			this.lblLoadingEquality.Visible = true;
			Application.DoEvents();

			this.PopulateEqualityAndCaptionColumnNameCmbBoxesFromDB();

			this.lblLoadingEquality.Visible = false;
			this.Cursor = Cursors.Default;
		}

		private void cmbBoxEqualityColumnName_TextChanged(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			if (this.mode == modes.EDIT)
			{
				btnApply.Enabled = true;
			}//end - if
		}

		/// <summary>
		/// Mirror of the equality handler: a clash moves the equality column to the first other
		/// item.
		/// </summary>
		private void cmbBoxCaptionColumnName_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if
			if (this.cmbBoxCaptionColumnName.Text == this.cmbBoxEqualityColumnName.Text)
			{
				for (int i = 0; i < this.cmbBoxEqualityColumnName.Items.Count; i++)
				{
					if (this.cmbBoxEqualityColumnName.Items[i].ToString() != this.cmbBoxCaptionColumnName.Text)
					{
						this.cmbBoxEqualityColumnName.Text = this.cmbBoxEqualityColumnName.Items[i].ToString();
						return;
					} // end - if
				} // end - for i
			}//end - if
		}

		private void cmbBoxCaptionColumnName_TextChanged(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			if (this.mode == modes.EDIT)
			{
				btnApply.Enabled = true;
			}//end - if
		}

		/// <summary>
		/// Sets the wait cursor; the matching completion handler restores the default.
		/// </summary>
		private void BwDBConnectDoWork(object sender, DoWorkEventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
		}

		private void BwDBConnectRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Restores the normal colour after a failed save turned the caption red.
		/// </summary>
		private void txtBoxCaption_TextChanged(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			this.txtBoxCaption.ForeColor = Color.Black;
			if (this.mode == modes.EDIT)
			{
				this.btnApply.Enabled = true;
			}//end - if
		}

		/// <summary>
		/// Check boxes route Click to the EventArgs overload, which has an empty body, so this
		/// MouseClick overload is what enables Apply after a mouse click in edit mode.
		/// </summary>
		private void EnableApplyButton(object sender, MouseEventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if

			if (mode == modes.EDIT)
			{
				btnApply.Enabled = true;
			}//end - if
		}

		private void EnableApplyButton(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// On a failed validation the dialog stays open with the caption red and focused. Otherwise
		/// Update receives Schema, which is still null if no database lookup happened.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if
			if (ValidateAndSaveDimensionSettings() == result.FAIL)
			{
				txtBoxCaption.ForeColor = Color.Red;
				txtBoxCaption.Focus();
				return;
			}

			this._currentDimensionSettings.Update(this.Schema);
			this.PrismDialogResult = new Prism.Runtime.Common.PrismDialogResultArgs(DialogResult.OK);
			FindForm().Close();
		}

		/// <summary>
		/// Only sets the result and closes the form; changes already applied or a join already
		/// removed stay in the settings.
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if
			PrismDialogResult = new Prism.Runtime.Common.PrismDialogResultArgs(DialogResult.Cancel);
			FindForm().Close();
		}

		/// <summary>
		/// Same save path as OK, but the dialog stays open and Apply stays disabled until the next
		/// edit.
		/// </summary>
		private void btnApply_Click(object sender, EventArgs e)
		{
			if (!eventsEnable)
			{
				return;
			}//end - if
			if (ValidateAndSaveDimensionSettings() == result.FAIL)
			{
				txtBoxCaption.ForeColor = Color.Red;
				txtBoxCaption.Focus();
				return;
			}//end - if

			this._currentDimensionSettings.Update(this.Schema);
		}

		#endregion Forembasement event handlers

		#region IDisposable

		/// <summary>
		/// Also disposes the cached database connection and clears the reference.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.db != null)
				{
					this.db.Dispose();
					this.db = null;
				} // end - if
				if (this.components != null)
				{
					this.components.Dispose();
				} // end - if
			} // end - if

			// call the base class implementation
			base.Dispose(disposing);
		} // Dispose

		#endregion IDisposable
	}
}
