/*
 * Wraps a bindable collection of StyleProperty items as a named group of property view models.
 * When a collection is attached, the group takes its name from the first property's metadata group
 * name and orders its child view models by title. Each child is built by GetNewInstance, which
 * picks a specialised view model for a few known style properties and the plain PropertyVM for the
 * rest.
 */
using System;
using System.Linq;

using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Dravovex.ViewModels;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class PropertiesGroupVM: ViewModelCollection<Prism.Runtime.AES.Host.Environment, StyleProperty, PropertyVM>
    {
        #region private data members

        /// <summary>
        /// Backing field for Name, set in AttachModel; it is empty when nothing is attached or the
        /// collection is empty.
        /// </summary>
        private string _name;

        #endregion
        #region constructor(s)

        public PropertiesGroupVM()
        { }

        public PropertiesGroupVM(BindableCollection<StyleProperty> model)
            : base(model)
        { }

        public PropertiesGroupVM(BindableCollection<StyleProperty> model, Prism.Runtime.AES.Host.Environment env)
            : base(env, model)
        { }
        #endregion

        #region public properties
        public string Name
        {
            get { return _name; }
            set
            {
                UpdateOnChangeAndRaise(ref _name, value, "Name");
            }
        }
        #endregion

        #region public methods
        #region AttachModel
        public override void AttachModel(BindableCollection<StyleProperty> model)
        {
            base.AttachModel(model);

            // An empty collection has no first element to read a group name from, so the name
            // falls back to an empty string instead of calling First.
            if (Model == null || model.Count() == 0)
            {
                Name = string.Empty;
            }
            else
            {
                Name = model.First().Metadata.GroupName;
            }

            if (ViewModels != null)
            {
                // The sorter is installed only when the child collection exists, and it orders
                // children by their Title using CompareTo.
                ViewModels.Sorter = (sp1, sp2) =>
                {
                    return sp1.Title.CompareTo(sp2.Title);
                };
            }
        }
        #endregion
        #endregion

        #region protected methods
        #region GetNewInstance
        protected override PropertyVM GetNewInstance(StyleProperty model, Prism.Runtime.AES.Host.Environment env)
        {
            // Matches by reference against the shared StyleProperties instances, checked in this
            // order; the first match decides the view model type, and anything unmatched becomes a
            // plain PropertyVM.
            if (model == StyleProperties.FontSizeProperty)
            {
                return new FontSizePropertyVM(model, Environment);
            }
            if (model == StyleProperties.FontFamilyNameProperty)
            {
                return new FontFamilyPropertyVM(model, Environment);
            }
            if (model == StyleProperties.TextStyleProperty)
            {
                return new TextStylePropertyVM(model, Environment);
            }
            if (model == StyleProperties.NumericMaskProperty)
            {
                return new MaskPropertyVM(model, env);                
            }

            return new PropertyVM(model, env);
        }
        #endregion
        #endregion
    }
}
