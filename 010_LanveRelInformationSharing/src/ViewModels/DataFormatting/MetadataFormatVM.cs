/*
 * Presents one metadata format together with an editable collection of its visual formats.
 * Attaching a format fills Formats with Clone results of the model's formats, so edits in the
 * child collection work on those copies rather than on model.Formats. Metadata and Name are
 * computed from Model on each read. After an attach they are re-announced so bindings pick up the
 * new values.
 */
using System;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Tools;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;

using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows;

using Prism.Runtime.Base.ObjectModel;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class MetadataFormatVM : ViewModel<Environment, MetadataFormat>
    {
        #region Constructors
        public MetadataFormatVM() : base()
        { }

        public MetadataFormatVM(MetadataFormatCollectionVM parentViewModel) : this()
        {
            ParentViewModel = parentViewModel;
        }

        public MetadataFormatVM(MetadataFormat model): base(model)
        { }

        /// <summary>
        /// Starts with a null model and attaches the real one after ParentViewModel is set, so the
        /// Formats collection built during the attach belongs to an already parented view model.
        /// </summary>
        public MetadataFormatVM(MetadataFormat model, MetadataFormatCollectionVM parentViewModel) : base((MetadataFormat)null)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }

        public MetadataFormatVM(MetadataFormat model, Environment env): base(env, model)
        { }

        public MetadataFormatVM(MetadataFormat model, Environment env, MetadataFormatCollectionVM parentViewModel) : this(null, env)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }
        #endregion // Constructors

        #region Properties
        MetadataFormatCollectionVM _parentViewModel = null;
        public MetadataFormatCollectionVM ParentViewModel
        {
            get { return _parentViewModel; }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value); }
        }

        public IAssignable Metadata
        {
            get
            {
                if (Model == null)
                    return null;
                return Model.Metadata;
            }
        }

        public string Name
        {
            get
            {
                if (Model == null)
                    return string.Empty;
                // MetadataCaptions.Get supplies the display caption for the model's metadata.
                // Without a model, the name is an empty string instead of null.
                return MetadataCaptions.Get(Model.Metadata);
            }
        }

        private VisualFormatCollectionVM _formats = null;
        public VisualFormatCollectionVM Formats
        {
            get
            {
                if (_formats == null)
                    _formats = new VisualFormatCollectionVM(null, Environment, this);
                return _formats;
            }
            set { UpdateOnChangeAndRaise(ref _formats, value); }
        }
        #endregion // Properties

        #region Methods
        #region AttachModel
        /// <summary>
        /// A null model returns before Formats is touched, so the previous format list stays
        /// attached. Otherwise each format is cloned into a new collection, and Metadata and Name
        /// are re-raised because they are computed from Model.
        /// </summary>
        public override void AttachModel(MetadataFormat model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);
            if (model == null)
                return;
            var formats = new BindableCollection<VisualFormat>();
            model.Formats.ForEach(f => formats.Add((VisualFormat)f.Clone()));
            Formats.AttachModel(formats);
            RaisePropertiesChanged(new string[] { "Metadata", "Name" });
        }
        #endregion // AttachModel
        #endregion // Methods
    }
}
