/*
 * Holds a selectable collection of MetadataFormatVM items under a StyleManagerVM parent. Each item
 * is created through GetNewInstance and receives the environment and this collection as its
 * parent. The item can then reach the style manager side of the view model tree through this
 * collection's ParentViewModel.
 */
using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;

using Prism.Dravovex;
using Prism.Dravovex.ViewModels;

using Prism.Runtime.Base.ObjectModel;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class MetadataFormatCollectionVM : SelectableViewModelCollection<Environment, MetadataFormat, MetadataFormatVM>
    {
		#region Constructors
		public MetadataFormatCollectionVM() : base()
		{ }

        public MetadataFormatCollectionVM(StyleManagerVM parentViewModel) : this()
        {
            ParentViewModel = parentViewModel;
        }

		public MetadataFormatCollectionVM(BindableCollection<MetadataFormat> model): base(model)
		{ }

        /// <summary>
        /// Sets ParentViewModel before attaching the model, so the parent is already in place when
        /// item view models are created for the collection.
        /// </summary>
        public MetadataFormatCollectionVM(BindableCollection<MetadataFormat> model, StyleManagerVM parentViewModel) : this()
        {
            ParentViewModel = parentViewModel;
            AttachModel(model);
        }

		public MetadataFormatCollectionVM(BindableCollection<MetadataFormat> model, Environment env): base(env, model)
		{ }

        /// <summary>
        /// Builds the base with a null model and the environment, then attaches the real collection
        /// only after ParentViewModel is set.
        /// </summary>
        public MetadataFormatCollectionVM(BindableCollection<MetadataFormat> model, Environment env, StyleManagerVM parentViewModel) : this(null, env)
		{ 
            ParentViewModel = parentViewModel;
            AttachModel(model);
		} 
		#endregion // Constructors

        #region Properties
        private StyleManagerVM _parentViewModel = null;
        public StyleManagerVM ParentViewModel
        {
            get { return _parentViewModel; }
            set { UpdateOnChangeAndRaise(ref _parentViewModel, value); }
        }
        #endregion // Properties

        /// <summary>
        /// Gives every item the environment and this collection as its parent, so each item can
        /// walk back up to the StyleManagerVM.
        /// </summary>
        protected override MetadataFormatVM GetNewInstance(MetadataFormat model, Environment env)
        {
            return new MetadataFormatVM(model, env, this);
        }

    }
}
