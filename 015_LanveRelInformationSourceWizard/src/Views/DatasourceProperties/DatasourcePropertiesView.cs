/*
 * Runs the dimension-properties step of the wizard as a dialog. LoadView takes one
 * DatasourcePropertiesViewArgs, picks the subtitle and hands the args to the base view. Once the
 * dialog is shown, TriggerAfterShown records the step in the shared tracer, loads the inner
 * control in edit or new mode, and swaps the loading panel for it. OK validates local definitions,
 * asks for confirmation on warnings, saves, and writes the definition and mapper back into the
 * same args object for the caller. Cancel only sets the dialog result and closes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using LanveRel.InformationSourceWizard.Handlers;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base;
using Prism.Runtime.AES.Windows;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
  public partial class DatasourcePropertiesView : FloatingView
  {
    #region Members

    /// <summary>
    /// DIALOG_ID serves as both the dialog title and the name of the Step recorded in the tracer;
    /// RANK is passed with it to the Step constructor.
    /// </summary>
    public const string DIALOG_ID = "Dimensions Properties";
    public const int RANK = 4;
		
		/// <summary>
		/// Set only by LoadView, and read elsewhere without a null check, so LoadView must run
		/// before the dialog is shown or clicked.
		/// </summary>
		DatasourcePropertiesViewArgs args;
    /// <summary>
    /// When true, the next close attempt is cancelled once and the flag is cleared.
    /// </summary>
    bool _abortClosure = false;
    private LanveRel.InformationSourceManager.Tools.Step _currentStep;
    
    #endregion

    #region Constructors
    public DatasourcePropertiesView()
    {
      InitializeComponent();
			
			InitializeBranding();
    }

    public DatasourcePropertiesView(Environment env)
      : base(env)
    {
      FloatingFrameType = Prism.Runtime.AES.FloatingFrameType.Dialog;

      InitializeComponent();
			
			InitializeBranding();

      Title = DIALOG_ID;
      SubTitle = @"Select your dimensions visibility and aggregation type";
      ViewDefaultSize = Size;

      OKButton = btnOK;
      CancelButton = btnCancel;

    }

    #endregion

    #region Properties

    /// <summary>
    /// These forward to the shared args, so writes here reach whoever passed the args in.
    /// </summary>
    IDatabase _db
    {
      get { return args.DB; }
      set { args.DB = value; }
    }

    DatabaseServer _dbServer
    {
      get { return args.DBServer; }
      set { args.DBServer = value; }
    }

	  public MetaDataDefinition MDD
	  {
	    get { return datasourceProperties.MDD; }
	  }
	  #endregion

		void InitializeBranding()
		{
			btnHelp.Visible = AppStatics.IsSupportWebsiteAccessAllowed;
		}

    #region Implementation

    /// <summary>
    /// Requires exactly one argument, which must be a DatasourcePropertiesViewArgs or the cast
    /// throws. The subtitle checks run in order. An on-server definition gets the visibility text.
    /// A local definition in edit mode gets the edit text. A new local definition keeps the
    /// constructor's subtitle.
    /// </summary>
    public override bool LoadView(params object[] arguments)
    {
      if (arguments.Length == 1)
      {
				args = (DatasourcePropertiesViewArgs)arguments[0];

				if (args.MDD.OnServer)
				{
					SubTitle = @"Select your dimensions and measures visibility";
				}

				if (args.Mode == MasterWizardData.MODES.EDIT && !args.MDD.OnServer)
				{
					SubTitle = @"Select and Edit your dimensions";
				}
      }
      else throw new System.ArgumentException("No DatasourceProperties arg recieved");

      return base.LoadView(new object[] { args });

    }

    /// <summary>
    /// The inner control is loaded only after the dialog is visible, so the loading panel shows in
    /// the meantime. StepIn runs first, so the step is recorded even if loading throws.
    /// </summary>
    public override void TriggerAfterShown()
    {
      base.TriggerAfterShown();
      StepIn();

      if (args.Mode == MasterWizardData.MODES.EDIT)
			{
				datasourceProperties.InitEdit(args.MDD, args.Schema, args.UpdatedSchema, args.UpdatedCSVSchema, args.Provider, args.FieldLevels, _env, args.ShowRedDimensions, args.ShowGreenDimensions);
			}
			else
			{
				datasourceProperties.InitNew(args.MDD, args.Schema, args.Provider, _env);
			}

			loadingPleaseWait1.Visible = false;
			datasourceProperties.Visible = true;
    }

    public override void TriggerBeforeClosure(IFloatingToolFrame owner, System.Windows.Forms.FormClosingEventArgs e)
    {
      base.TriggerBeforeClosure(owner, e);

      if (_abortClosure)
      {
        _abortClosure = false;
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Validation runs only for definitions not on the server. A first entry of NONE means no
    /// issues, so the list must hold at least one entry. Blocking problems are checked in a fixed
    /// order: duplicate base columns, empty captions, then duplicate captions. The first one found
    /// shows an error and returns without saving. Red and green warnings are joined into one Yes/No
    /// prompt; if both are present it shows two paragraphs plus the question, and any answer other
    /// than Yes returns.
    /// </summary>
    private void btnOK_Click(object sender, System.EventArgs e)
    {
      if (!args.MDD.OnServer)
			{
        List<DimensionsGrid.MISSING_VERIFICATIONS> mv = datasourceProperties.MissingVarifications(args.ShowRedDimensions, args.ShowGreenDimensions);
				
        if (mv[0] != DimensionsGrid.MISSING_VERIFICATIONS.NONE)
				{
          string buffer = string.Empty;

          if (mv.Contains(DimensionsGrid.MISSING_VERIFICATIONS.DUPLICATE_BASE_COLUMNS))
					{
						_env.FrameManager.ShowErrorMessageBox(@"Duplicate field names are not allowed", @"Duplicates found", MessageBoxButtons.OK);
					
            return;
					}
          else if (mv.Contains(DimensionsGrid.MISSING_VERIFICATIONS.EMPTY_FIELD_NAMES))
					{
						_env.FrameManager.ShowErrorMessageBox(@"Field captions cannot be empty.", @"Empty caption", MessageBoxButtons.OK);
            return;
					}
          else if (mv.Contains(DimensionsGrid.MISSING_VERIFICATIONS.DUPLICATE_FIELD_NAMES))
					{
						_env.FrameManager.ShowErrorMessageBox(@"Duplicate field captions are not allowed.", @"Duplicates found", MessageBoxButtons.OK);
						
            return;
					}

          if (mv.Contains(DimensionsGrid.MISSING_VERIFICATIONS.REDS))
          {
            buffer += "Red missing fields were left unmapped:" + "\nLeaving these dimensions red may lead to query errors in the future." + "\n\n";

          }
          if (mv.Contains(DimensionsGrid.MISSING_VERIFICATIONS.GREENS))
          {
            buffer += "Green rows were detected:" + "\nLeaving these rows green will not create a dimension for the displayed fields." + "\n\n";

          }

          buffer += "Would you like to proceed?";

					DialogResult dr = _env.FrameManager.ShowMessageBox(buffer, @"Notice", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

					if (dr != DialogResult.Yes)
						return;
				}
			}
			

      // MDD is read from the inner control after the save, so args receive the saved definition
      // along with its mapper.
      MetaDataUpdateInfo mapper = datasourceProperties.SaveNewMDD();

			args.MDD = MDD;
			args.Mapper = mapper;

      // The result is set before closing so that the frame reports OK to the caller.
      _dialogResult.DialogResult = DialogResult.OK;
      ParentFrame.Close();
    }

    private void btnCancel_Click(object sender, System.EventArgs e)
    {
      _dialogResult.DialogResult = DialogResult.Cancel;
      ParentFrame.Close();
    }

    private void btnHelp_Click(object sender, System.EventArgs e)
    {
      this.Cursor = Cursors.WaitCursor;

      OnlineServices.BrowseTo(@"http://www.vendor.example/documentation/prism-rennetia-manager/connecting-to-source-data?APP=PrismCubed");

      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// The first traced step creates the tracer. Each later TriggerAfterShown, including one on a
    /// reopened dialog, appends a new Step.
    /// </summary>
    private void StepIn()
    {
      _currentStep = new LanveRel.InformationSourceManager.Tools.Step(DIALOG_ID, RANK, args.Provider);

      if (args.Tracer == null)
        args.Tracer = new WizardTracer(_currentStep);
      else
        args.Tracer.AddStep(_currentStep);
    }

    #endregion
  }
}
