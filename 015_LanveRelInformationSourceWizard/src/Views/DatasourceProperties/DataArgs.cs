/*
 * Carries state between the wizard and its dimension-properties step. DatasourcePropertiesViewArgs
 * bundles the database, schemas, metadata definition, mode, provider and tracer that the dialog
 * reads when it loads. The dialog writes MDD and Mapper back into it when the user confirms.
 * DimensionArgs describes one field: its role as a dimension or measure, its aggregations, its
 * time breakdowns and a display color. Clone copies a DimensionArgs, can clear groups of settings,
 * and always assigns a new color. OldDimensionArgs links an entry to an earlier one, whose base
 * column OldBaseColumn reads and writes.
 */
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.AES.Host;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Handlers;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
	/// <summary>
	/// Fields start null, except Mode, which starts as NEW, Provider, which starts empty, and the
	/// two Show flags, which start true. The properties store values without checks.
	/// </summary>
	class DatasourcePropertiesViewArgs
	{
		private IDatabase _db;
		private DatabaseServer _dbServer;
		private MetaDataDefinition _mdd;
		private TableSchema _schema;
		private TableSchema _updatedSchema;
    private CSVSchema _updtedCSVSchema;
		private MasterWizardData.MODES _mode = MasterWizardData.MODES.NEW;
		private string _provider = string.Empty;
    private DataSourceDocument _dsd;
		/// <summary>
		/// The dimensions dialog fills this from SaveNewMDD after a successful OK; cancelling
		/// leaves it as it was.
		/// </summary>
		private MetaDataUpdateInfo _mapper;
    private WizardTracer _tracer;
    private LevelFields _levelFields;
    /// <summary>
    /// Both flags default to true. The dialog passes them to InitEdit in edit mode and to the
    /// missing-verification check run by OK.
    /// </summary>
    private bool _showRedDimensions = true;
    private bool _showGreenDimensions = true;
    

    public DatasourcePropertiesViewArgs() { }

    public MasterWizardData.MODES Mode
    {
      get { return _mode; }
      set { _mode = value; }
    }

    public IDatabase DB
    {
      get { return _db; }
      set { _db = value; }
    }

    public DatabaseServer DBServer
    {
      get { return _dbServer; }
      set { _dbServer = value; }
    }

    public MetaDataDefinition MDD
    {
      get { return _mdd; }
      set { _mdd = value; }
    }

    public TableSchema Schema
    {
      get { return _schema; }
      set { _schema = value; }
    }

    public TableSchema UpdatedSchema
    {
      get { return _updatedSchema; }
      set { _updatedSchema = value; }
    }

    public CSVSchema UpdatedCSVSchema
    {
      get { return _updtedCSVSchema; }
      set { _updtedCSVSchema = value; }
    }

    public DataSourceDocument DSD
    {
      get { return _dsd; }
      set { _dsd = value; }
    }

    public string Provider
    {
      get { return _provider; }
      set { _provider = value; }
    }

    public MetaDataUpdateInfo Mapper
    {
      get { return _mapper; }
      set { _mapper = value; }
    }

    public WizardTracer Tracer
    {
      get { return _tracer; }
      set { _tracer = value; }
    }

    public LevelFields FieldLevels
    {
      get { return _levelFields; }
      set { _levelFields = value; }
    }

    public bool ShowRedDimensions
    {
      get { return _showRedDimensions; }
      set { _showRedDimensions = value; }
    }

    public bool ShowGreenDimensions
    {
      get { return _showGreenDimensions; }
      set { _showGreenDimensions = value; }
    }
  }

  public class DimensionArgs
  {
		#region Enums
    public enum COLORS
    {
      GREEN, RED, BLACK, TRANSPARENT
    }
		#endregion

    #region Static Functions
    /// <summary>
    /// Maps a COLORS value to a drawing color. TRANSPARENT has no case of its own and falls to the
    /// default, so it yields Black, the same as BLACK.
    /// </summary>
    public static System.Drawing.Color GetColor(COLORS color)
    {
      switch (color)
      {
        case COLORS.BLACK:
          return System.Drawing.Color.Black;
        case COLORS.RED:
          return System.Drawing.Color.Red;
        case COLORS.GREEN:
          return System.Drawing.Color.Green;
        default:
          return System.Drawing.Color.Black;
      }
    }
		#endregion


    /// <summary>
    /// Holds a reference to another DimensionArgs, not a copy. Clone passes the same reference on,
    /// so an entry and its clones share one old entry.
    /// </summary>
    private DimensionArgs _oldDimensionArgs = null;
    private bool _wasOverriden = false;
    private string _fieldName;
    private string _baseColumn;
    private bool _isDead = false;
    private bool _isDimension = false;
    private bool _isNumeric = false;
    private bool _isMeasure = false;
    private bool _isTime = false;
    private bool _isTextual = false;
    private bool _hasSum = false;
    private bool _hasAvg = false;
    private bool _hasMin = false;
    private bool _hasMax = false;
    private bool _hasCount = false;
    private bool _hasDistinctCount = false;
    private bool _hasTimeStamp = false;
    private bool _hasCalendar = false;
    private bool _hasMonths = false;
    private bool _hasWeekdays = false;
    private bool _hasWeeks = false;
    private bool _hasHours = false;
    private Levels _levels;
    private COLORS _color = COLORS.BLACK;

    public DimensionArgs() { }

    public DimensionArgs OldDimensionArgs
    {
      get { return _oldDimensionArgs; }
      set { _oldDimensionArgs = value; }
    }

    /// <summary>
    /// Reads return null when there is no old entry, and writes are silently dropped in that case.
    /// Otherwise a write changes the shared old object, so every clone holding that reference sees
    /// the new base column.
    /// </summary>
    public string OldBaseColumn
    {
      get { return (_oldDimensionArgs == null) ? null : _oldDimensionArgs.BaseColumn; }
      set 
      {
        if (_oldDimensionArgs == null)
          return;

        _oldDimensionArgs.BaseColumn = value; 
      }
    }

    public bool WasOverriden
    {
      get { return _wasOverriden; }
      set { _wasOverriden = value; }
    }

    public string FieldName
    {
      get { return _fieldName; }
      set { _fieldName = value; }
    }

    public string BaseColumn
    {
      get { return _baseColumn; }
      set { _baseColumn = value; }
    }

		public bool IsDead
		{
			get { return _isDead; }
			set { _isDead = value; }
		}

    public bool IsDimension
    {
      get { return _isDimension; }
      set { _isDimension = value; }
    }

    public bool IsNumeric
    {
      get { return _isNumeric; }
      set { _isNumeric = value; }
    }

    public bool IsMeasure
    {
      get { return _isMeasure; }
      set { _isMeasure = value; }
    }

    public bool IsTime
    {
      get { return _isTime; }
      set { _isTime = value; }
    }

    /// <summary>
    /// Derived, not stored: a field counts as textual whenever it is neither numeric nor time.
    /// Setting IsNumeric or IsTime therefore changes this value.
    /// </summary>
    public bool IsTextual
    {
      get { return !IsNumeric && !IsTime; }
    }

    public bool HasSum
    {
      get { return _hasSum; }
      set { _hasSum = value; }
    }

    public bool HasAvg
    {
      get { return _hasAvg; }
      set { _hasAvg = value; }
    }

    public bool HasMin
    {
      get { return _hasMin; }
      set { _hasMin = value; }
    }

    public bool HasMax
    {
      get { return _hasMax; }
      set { _hasMax = value; }
    }

    public bool HasCount
    {
      get { return _hasCount; }
      set { _hasCount = value; }
    }

    public bool HasDistinctCount
    {
      get { return _hasDistinctCount; }
      set { _hasDistinctCount = value; }
    }

    public bool HasTimeStamp
    {
      get { return _hasTimeStamp; }
      set { _hasTimeStamp = value; }
    }

    public bool HasCalendar
    {
      get { return _hasCalendar; }
      set { _hasCalendar = value; }
    }

    public bool HasMonths
    {
      get { return _hasMonths; }
      set { _hasMonths = value; }
    }

    public bool HasWeekDays
    {
      get { return _hasWeekdays; }
      set { _hasWeekdays = value; }
    }

    public bool HasWeeks
    {
      get { return _hasWeeks; }
      set { _hasWeeks = value; }
    }

    public bool HasHours
    {
      get { return _hasHours; }
      set { _hasHours = value; }
    }

    public COLORS Color
    {
      get { return _color; }
      set { _color = value; }
    }

    public Levels OlapLevels
    {
      get { return _levels; }
      set { _levels = value; }
		}

    /// <summary>
    /// Builds a new DimensionArgs field by field. Names, type flags, the old-entry link, the
    /// override flag and the timestamp flag are always copied, and the color is always replaced by
    /// newColor. When a reset flag is true, its group stays at the defaults (false, null levels).
    /// IsDead is never copied, so every clone starts with it false. Example: Clone(true, false,
    /// true, RED) on a visible dimension with HasSum set gives IsDimension false, HasSum true, no
    /// calendar or levels, and Color RED.
    /// </summary>
    public DimensionArgs Clone(bool resetVisibility, bool resetAllMeasures, bool resetAllTimeProperties, COLORS newColor)
    {
      DimensionArgs da = new DimensionArgs();

      da._baseColumn = _baseColumn;
      da._fieldName = _fieldName;
      da._isMeasure = _isMeasure;
      da._isNumeric = _isNumeric;
      da._isTextual = _isTextual;
      da._isTime = _isTime;
      da._oldDimensionArgs = _oldDimensionArgs;
      da._wasOverriden = _wasOverriden;
      da._hasTimeStamp = _hasTimeStamp;
      da._color = newColor;

      // When resetVisibility is true, IsDimension keeps its default of false.
      if (!resetVisibility)
        da._isDimension = _isDimension;

      // When resetAllMeasures is true, all six aggregation flags stay false.
      if (!resetAllMeasures)
      {
        da._hasSum = _hasSum;
        da._hasAvg = _hasAvg;
        da._hasCount = _hasCount;
        da._hasDistinctCount = _hasDistinctCount;
        da._hasMin = _hasMin;
        da._hasMax = _hasMax;
      }

      // Calendar, weekdays, months, weeks, hours and OlapLevels are kept here; OlapLevels is
      // shared with the copy, not cloned.
      if (!resetAllTimeProperties)
      {
        da._hasCalendar = _hasCalendar;
        da._hasWeekdays = _hasWeekdays;
        da._hasMonths = _hasMonths;
        da._hasWeeks = _hasWeeks;
        da._hasHours = _hasHours;
        da._levels = _levels;
      }

      return da;
    }
  }
}
