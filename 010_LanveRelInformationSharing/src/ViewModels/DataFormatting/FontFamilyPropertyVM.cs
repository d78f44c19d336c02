/*
 * Edits a style property whose value is a font family name. It offers the system's installed font
 * family names as choices and falls back to the default value when no font is set.
 */
using System;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSourceManager.DataFormatting;
using System.Windows.Media;
using System.Linq;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class FontFamilyPropertyVM : PropertyVM
    {
        #region Constructors

        public FontFamilyPropertyVM()
        {
        }
        public FontFamilyPropertyVM(StyleProperty model)
            : base(model)
        {
        }
        public FontFamilyPropertyVM(StyleProperty model, Environment env)
            : base(model, env)
        {
        }

        #endregion

        #region Properties

        string[] _fonts;
        public string[] Fonts
        {
            get
            {
                // The names of the system font families are read once and cached for the life of
                // this instance.
                if(_fonts==null)
                    _fonts = System.Windows.Media.Fonts.SystemFontFamilies.Select(f => f.Source).ToArray();
                return _fonts;
            }
        }

        string _selected;
        public string Selected
        {
            get
            {
                // A null or empty value counts as unset, so the default font is shown in its
                // place.
                if (!String.IsNullOrEmpty((string)this.Value))
                    return (string)this.Value;
                return (string)this.DefaultValue;
            }
            set
            {
                // Compares with the stored Value and not with the getter's result, so selecting
                // the default font while Value is empty still stores it explicitly.
                if (value == (string)Value)
                    return;
                Value = value;
                RaisePropertyChanged("Selected");
            }
        }

        #endregion

        public override void AttachModel(StyleProperty model, bool attachOwningThread)
        {
            // After a new model is attached, bindings are told to re-read the selection and the
            // list.
            base.AttachModel(model, attachOwningThread);
            RaisePropertiesChanged("Selected", "Fonts");
        }
    }
}
