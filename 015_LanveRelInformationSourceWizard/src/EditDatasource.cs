/*
 * Opens the data source properties wizard in edit mode for a given DataSourceDocument. If the user
 * confirms, it applies the changes through the document's UpdateDatasourceCommand. A data source
 * whose schema is missing is rejected with an error box before any wizard opens. For definitions
 * stored on the server, the wizard's level tree is rebuilt column by column, and each column
 * carries over the levels that the existing dimensions already define for it. That way the wizard
 * opens on the current OLAP layout rather than an empty one.
 */
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views;
using LanveRel.InformationSourceWizard.Views.DatasourceProperties;

namespace LanveRel.InformationSourceWizard
{
    [CommandSettings("ISW_EditDatasource")]
    [MessageParameter(PARAM_INFO_SOURCE, typeof (DataSourceDocument), false)]
    public class EditDatasource : Message
    {
        #region Params

        public static readonly string PARAM_INFO_SOURCE_Type = typeof (DataSourceDocument).ToString();
        public const string PARAM_INFO_SOURCE = "IDS";

        #endregion

        #region Constructors

        public EditDatasource()
            : base(null)
        {
            SaveExecutingEnvironment = true;
        }

        private EditDatasource(Messenger doc)
            : base(doc)
        {
            SaveExecutingEnvironment = true;
        }

        /// <summary>
        /// Validate that the DataSource is not out of date, cannot be modified.
        /// </summary>
        /// <param name="dsd">DataSourceDocument</param>
        /// <returns>Valid or Not</returns>
        private bool ValidDataSource(DataSourceDocument dsd) {
            // Only the presence of a table schema is checked; any non-null schema counts as
            // editable.
            return dsd.DataSource.TableSchema != null;
        }
        
        #endregion

        #region Prepare Window Data

        protected override void SetData(params object[] args)
        {
        }

        #endregion

        #region Key

        public const string Key = "ISW_EditDatasource";

        #endregion

        #region Execution body

        public override void ExecutionBody()
        {
            // Retreiving data from the message parameters.
            DataSourceDocument dsd = GetValue(PARAM_INFO_SOURCE) as DataSourceDocument;

            // On a rejected data source the method returns after the error box, so no wizard is
            // shown and nothing is updated.
            if (!ValidDataSource(dsd)) {
                _env.FrameManager.ShowErrorMessageBox(Prism.Runtime.Base.Branding.BrandStringFormatter.Convert("Cannot perform this operation:" +
                                                                                "\n\nThis DataSource was created with a very old beta version of {0}.",
                                                                                Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism),
                                                                "Failed to Edit", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            // Create the wizard args and fill the necessary fields.
            DatasourcePropertiesViewArgs args = new DatasourcePropertiesViewArgs();
            args.Mode = MasterWizardData.MODES.EDIT;
            args.Provider = dsd.Definition.Provider;
            args.MDD = dsd.Definition;
            // Schema and UpdatedSchema both start from the definition's current table schema; the
            // CSV schema below is seeded the same way.
            args.Schema = args.UpdatedSchema = (TableSchema)dsd.Definition.TableSchema;
            args.UpdatedCSVSchema = (Prism.Libraries.QuestionComposition.Metadata.CSVSchema.CSVSchema)dsd.Definition.CSVSchema;
            args.DSD = dsd;
            args.ShowRedDimensions = false; // False since they cannot be edited in edit mode.
            args.ShowGreenDimensions = false; // False since they cannot be edited in edit mode.

            // If the DataSource is associated with OLAP configurations, create the levels tree.
            if (args.DSD.Definition.OnServer)
            {
                args.FieldLevels = LevelsWizardHandler.CreateLevelFields();
                // Walks the schema columns in order, so the level tree has one entry per column,
                // in the same order as the schema.
                for (int i = 0; i < args.UpdatedSchema.DataColumns.Count; i++)
                {
                    DataColumn dc = args.UpdatedSchema.DataColumns[i];
                    // Numeric columns are keyed by their measure unique name instead of the raw
                    // column name, and that same key is used both to add the entry and to look up
                    // existing levels.
                    string fieldName = dc.IsNumeric ? Views.Handlers.DimensionsWizardHandler.OLAP_GetMeasureUniqueName(dc.Name) : dc.Name;
                    Levels levels = args.FieldLevels.Add(fieldName, dc.DataType);
                    Levels oldLevels = Views.Handlers.DimensionsWizardHandler.OLAP_GetDimensionLevels(args.DSD.Definition.Dimensions, fieldName, dc.DataType);
                    // A field with no matching dimension in the old definition keeps only what
                    // FieldLevels.Add created for it.
                    if (oldLevels != null)
                        for (int j = 0; j < oldLevels.Count; j++)
                            levels.Add(oldLevels[j].Name, oldLevels[j].Alias, oldLevels[j].LevelType);
                }
            }
            // The DialogResult is taken from the args object returned by the modal call.
            System.Windows.Forms.DialogResult result = _env.FrameManager.ShowFloatingModal(typeof (DatasourcePropertiesView), args).DialogResult;
            
            // The wizard was canceled, exist empty handed.
            if (result != System.Windows.Forms.DialogResult.OK)
                return;

            // The wizard's Mapper carries the edits, and Env must be assigned before Execute so
            // the update command can run against this environment.
            UpdateDatasourceCommand cmdUpdateDS = dsd.CreateCommand(UpdateDatasourceCommand.Key) as UpdateDatasourceCommand;
            cmdUpdateDS.Env = _env;
            cmdUpdateDS.Execute(args.Mapper);
        }

        #endregion

        #region Clone

        public override object Clone()
        {
            return new EditDatasource(Document);
        }

        #endregion

    }
}
