/*
 * Shows a condition that belongs to an icon pack and exposes the icon URI taken from its explicit
 * format. Remove, edit, prioritize and deprioritize are all disabled, so these conditions can only
 * be displayed and have their inherited flags changed.
 */
using System;
using System.Linq;
using Prism.Runtime.AES.Host;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.DataFormatting;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class IconPackConditionVM : ConditionVM
    {
        #region Constructors

        public IconPackConditionVM()
        {
        }
        public IconPackConditionVM(ConditionsVM parentViewModel)
            : base(parentViewModel)
        {
        }
        public IconPackConditionVM(Condition model)
            : base(model)
        {
        }
        public IconPackConditionVM(Condition model, ConditionsVM parentViewModel)
            : base(model, parentViewModel)
        {
        }
        public IconPackConditionVM(Condition model, Environment env)
            : base(model, env)
        {
        }
        public IconPackConditionVM(Condition model, Environment env, ConditionsVM parentViewModel)
            : base(model, env, parentViewModel)
        {
        }
        #endregion

        #region Properties

        Uri _iconUri;
        public Uri IconUri
        {
            get
            {
                return _iconUri;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _iconUri, value, "IconUri");
            }
        }

        #endregion

        #region State Handling

        /// <summary>
        /// The base constructors call AttachModel, and that call reaches this override as well.
        /// </summary>
        public override void AttachModel(Condition model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);
            // IconUri is cleared first so that a condition without an explicit format does not
            // keep the previous icon.
            IconUri = null;
            if (model == null)
                return;
            ExplicitFormat format = model.Format as ExplicitFormat;
            if (format == null)
                return;
            // Takes the value of the first attached property. It gives null if that value is not a
            // Uri, and First throws if the format has no properties.
            IconUri = format.Properties.First<AttachedStylePropertyValue>().Value as Uri;
        }
        #endregion

        #region Remove Command

        protected override bool RemoveCommand_CanExecute(object parameter)
        {
            return false;
        }

        #endregion

        #region Edit Command

        /// <summary>
        /// Because IsEditAllowed reads this method, it is always false for icon pack conditions.
        /// </summary>
        protected override bool EditCommand_CanExecute(object parameter)
        {
            return false;
        }

        #endregion

        #region Prioritize CommandS

        protected override bool PrioritizeCommand_CanExecute(object parameter)
        {
            return false;
        }

        #endregion

        #region Deprioritize Command

        protected override bool DeprioritizeCommand_CanExecute(object parameter)
        {
            return false;
        }

        #endregion
    }
}
