using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.AES.Views;

namespace LanveRel.InformationSourceWizard.Views.ManageDataSourceContent
{
    /// <summary>
    /// The wizard view that manages the fields that differ between a source's old and new schema
    /// (registered by the package, opened modally by the CSV, spreadsheet, database and field-update
    /// steps). Its page content is in no source; what the sources use besides the view type is
    /// UpdateSynchronizationDimensions.
    /// </summary>
    public class ManageFieldDifferencesView : FloatingView
    {
        public ManageFieldDifferencesView()
        {
        }

        public ManageFieldDifferencesView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
        }

        /// <summary>
        /// The synchronization dimensions ("SynchronizationTime", "SynchronizationDescription") of
        /// the old metadata are not in the new schema: each one is added to the mapper's new
        /// metadata unchanged (with its first level) and paired with the old one, as
        /// DimensionsProperties does for an edited source.
        /// </summary>
        public static void UpdateSynchronizationDimensions(MetaDataDefinition oldMDD, MetaDataUpdateInfo mapper)
        {
            foreach (string name in new[] { "SynchronizationTime", "SynchronizationDescription" })
            {
                int index = oldMDD.Dimensions.IndexOf(name);
                if (index == -1)
                    continue;

                MetaDataDimension oldDim = oldMDD.Dimensions[index];
                MetaDataDimension newDim = mapper.MDD.CreateDimension(oldDim.BaseColumn, oldDim.Caption, oldDim.DimensionType);
                newDim.IsNumeric = oldDim.IsNumeric;
                newDim.IsVisible = oldDim.IsVisible;
                newDim.CreateLevel(oldDim.Levels[0].BaseColumn, oldDim.Levels[0].Caption, oldDim.Levels[0].LevelType);
                mapper.Add(newDim, oldDim);
            }
        }
    }
}
