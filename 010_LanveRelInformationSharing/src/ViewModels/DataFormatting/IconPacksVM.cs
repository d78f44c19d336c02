/*
 * Shows icon packs as a selectable collection of view models, one IconPackVM per IconPack. Each
 * IconPackVM copies its pack's Name and icon URIs into bindable properties whenever a model is
 * attached. Attaching clears both properties first, so a null pack shows an empty name and no
 * icons.
 */
using System;
using System.Linq;

using Prism.Dravovex;
using Prism.Dravovex.ViewModels;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;

using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class IconPacksVM : SelectableViewModelCollection<Environment, IconPack, IconPackVM>
    {
        public IconPacksVM(BindableCollection<IconPack> model = null) : base()
        { }

        /// <summary>
        /// Creates each item view model from the model alone, so the env argument is not given to
        /// the item.
        /// </summary>
        protected override IconPackVM GetNewInstance(IconPack model, Environment env)
        {
            return new IconPackVM(model);
        }
    }


    public class IconPackVM : ViewModel<Environment, IconPack>
    {
        public IconPackVM(IconPack model) : base(model)
        { }

        private string _name = null;
        public string Name
        {
            get { return _name; }
            private set { UpdateOnChangeAndRaise(ref _name, value); }
        }

        private BindableCollection<Uri> _icons = null;
        public BindableCollection<Uri> Icons
        {
            get
            {
                if (_icons == null)
                    _icons = new BindableCollection<Uri>();
                return _icons;
            }
            protected set { UpdateOnChangeAndRaise(ref _icons, value); }
        }

        private void ResetProperties()
        {
            Name = string.Empty;
            Icons.Clear();
        }

        private void LoadProperties()
        {
            LoadProperties(Model);
        }

        private void LoadProperties(IconPack model)
        {
            // Resets before the null check, so switching to a null model clears the previous
            // pack's data instead of leaving it on screen.
            ResetProperties();
            if (model == null)
                return;
            Name = model.Name;
            // Copies the URIs into this view model's own Icons collection. Later changes to
            // model.Icons do not appear here until the model is attached again.
            model.Icons.ToList().ForEach(i => Icons.Add(i));
        }

        public override void AttachModel(IconPack model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);
            LoadProperties();
        }

    }
}
