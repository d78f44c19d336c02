/*
 * Edits a flags-style TextStyle property through four boolean properties: bold, italic, underline
 * and strikeout. Each one reads or changes its own bit in the combined value and leaves the other
 * bits as they are. A null value is treated as Regular.
 */
using Prism.Runtime.AES.Host;
using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class TextStylePropertyVM : PropertyVM
    {
         #region Constructors
        
        public TextStylePropertyVM()
        {
        }
        public TextStylePropertyVM(StyleProperty model)
            : base(model)
        {
        }
        public TextStylePropertyVM(StyleProperty model, Environment env)
            : base(model, env)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter is private, so outside code changes the combined style only through the four
        /// flags or SetIndication.
        /// </summary>
        public TextStyle TextStyle
        {
            get
            {
                if (this.Value == null)
                    return TextStyle.Regular;
                return (TextStyle)this.Value;
            }
            private set
            {
                this.Value = value;
            }
        }

        public bool IsBold
        {
            get
            {
                return GetIsIndicated(TextStyle.Bold);
            }
            // The flag setters do not raise change notifications for IsBold and the other flags
            // themselves. After a model is attached, AttachModel raises all four.
            set
            {
                SetIndication(TextStyle.Bold, value);
            }
        }
        public bool IsItalic
        {
            get
            {
                return GetIsIndicated(TextStyle.Italic);
            }
            set
            {
                SetIndication(TextStyle.Italic, value);
            }
        }
        public bool IsUnderline
        {
            get
            {
                return GetIsIndicated(TextStyle.Underline);
            }
            set
            {
                SetIndication(TextStyle.Underline, value);
            }
        }
        public bool IsStrikeout
        {
            get
            {
                return GetIsIndicated(TextStyle.Strikeout);
            }
            set
            {
                SetIndication(TextStyle.Strikeout, value);
            }

        }
        #endregion

        public override void AttachModel(StyleProperty model, bool attachOwningThread)
        {
            base.AttachModel(model, attachOwningThread);
            // All four flags come from the single Value, so all four are refreshed together.
            RaisePropertiesChanged("IsBold", "IsItalic", "IsUnderline", "IsStrikeout");
        }

        public bool GetIsIndicated(TextStyle textStyle)
        {
            TextStyle style = this.TextStyle;
            // A flag counts as set only when all of its bits are present; for example, Bold|Italic
            // gives true for Bold and false for Underline.
            return (style & textStyle) == textStyle;
        }
        /// <summary>
        /// Reads the current combination and then sets or clears only the requested bit. For
        /// example, clearing Italic from Bold|Italic stores Bold, and setting Underline on Bold
        /// stores Bold|Underline.
        /// </summary>
        public void SetIndication(TextStyle textStyle, bool value)
        {
            TextStyle style = this.TextStyle;
            if (value)
                this.TextStyle = (style | textStyle);
            else
                this.TextStyle = (style & ~textStyle);
        }
    }
}
