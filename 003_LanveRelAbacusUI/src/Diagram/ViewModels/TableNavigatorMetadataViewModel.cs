/*
 * View models for table-navigator entries. The base type pairs a metadata item with the owning
 * TableNavigatorViewModel and takes Environment from that navigator. The merged-column subtype
 * exposes the same metadata typed as MergedColumn.
 */
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class TableNavigatorMetadataViewModel : XmlAble
    {
        /// <summary>
        /// Only subclasses can construct this. Both arguments must be non-null and are checked
        /// before any property is set.
        /// </summary>
        protected TableNavigatorMetadataViewModel(TableNavigatorViewModel tableNavigatorViewModel, IMetadata metadata)
        {
            PrismNullArgumentException.VerifyNotNull(tableNavigatorViewModel, "tableNavigatorViewModel");
            PrismNullArgumentException.VerifyNotNull(metadata, "metadata");

            Metadata = metadata;
            TableNavigatorViewModel = tableNavigatorViewModel;
        }

        public AbacusEnvironment Environment
        {
            get { return TableNavigatorViewModel.Environment; }
        }

        public IMetadata Metadata { get; private set; }
        public TableNavigatorViewModel TableNavigatorViewModel { get; private set; }
    }

    public class TableNavigatorMergedColumnViewModel : TableNavigatorMetadataViewModel
    {
        public TableNavigatorMergedColumnViewModel(TableNavigatorViewModel tableNavigatorViewModel, MergedColumn mergedColumn)
            :base(tableNavigatorViewModel, mergedColumn)
        {
            
        }

        public MergedColumn MergedColumn
        {
            // The constructor only accepts a MergedColumn, so this cast finds one whenever
            // Metadata is non-null.
            get { return Metadata as MergedColumn; }
        }
    }
    
}
