/*
 * Edits a conditional format that shows icons from an icon pack. It keeps a list of all known icon
 * packs and, when a model is attached, selects the pack whose name matches the format's
 * IconPackName. The Add command is disabled, so conditions cannot be added here.
 */
using System;
using System.Linq;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.DataFormatting;
using SpreadsheetGear;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class IconPackFormatVM : ConditionalFormatVM
    {
        #region Constructors

        public IconPackFormatVM()
        {
        }
        public IconPackFormatVM(VisualFormatCollectionVM parentViewModel)
            : this()
        {
            ParentViewModel = parentViewModel;
        }
        public IconPackFormatVM(ConditionalFormat model)
            : base(model)
        {
        }
        /// <summary>
        /// Sets the parent before attaching, so the attach logic runs with the parent already
        /// available.
        /// </summary>
        public IconPackFormatVM(ConditionalFormat model, VisualFormatCollectionVM parentViewModel)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }
        public IconPackFormatVM(ConditionalFormat model, Environment env)
            : base(model, env)
        {
        }
        /// <summary>
        /// Calls the environment constructor with no model first, then sets the parent and attaches
        /// the real model, in the same order as the constructor above.
        /// </summary>
        public IconPackFormatVM(ConditionalFormat model, Environment env, VisualFormatCollectionVM parentViewModel)
            : this(null, env)
        {
            ParentViewModel = parentViewModel;
            AttachModel(model, false);
        }

        #endregion

        #region Properties

        IconPacksVM _iconPakcsViewModel;
        public IconPacksVM IconPacksViewModel
        {
            // Built on first access from a new collection filled with IconPacks.Packs, so adding
            // to or removing from this collection does not change that source.
            get
            {
                if (_iconPakcsViewModel == null)
                {
                    _iconPakcsViewModel = new IconPacksVM();
                    BindableCollection<IconPack> models = new BindableCollection<IconPack>(IconPacks.Packs);
                    _iconPakcsViewModel.AttachModel(models);
                }
                return _iconPakcsViewModel;
            }
            private set
            {
                UpdateOnChangeAndRaise(ref _iconPakcsViewModel, value, "IconPacksViewModel");
            }
        }
        #endregion

        #region State Handling
        public override void AttachModel(VisualFormat model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);
            if (model == null)
                return;

            // The model is used as an IconPackFormat. If no pack name matches, Selected becomes
            // null.
            IconPacksViewModel.Selected = IconPacksViewModel.ViewModels.FirstOrDefault(
                vm => vm.Name.Equals((model as IconPackFormat).IconPackName));
            return;
        }
        #endregion

        #region Add Command

        /// <summary>
        /// Returns false in every case, which disables adding conditions to this format.
        /// </summary>
        protected override bool AddCommand_CanExecute(object parameter)
        {
            return false;
        }

        #endregion
    }
}
