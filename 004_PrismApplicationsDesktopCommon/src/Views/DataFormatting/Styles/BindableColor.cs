/*
 * A named color with change notification; equality looks at the color value only, so an instance
 * equals another BindableColor or a plain Color holding the same value.
 */
namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Styles
{
    #region Using

    using System;
    using System.Windows;
    using System.Windows.Media;
    using Prism.Runtime.Base.ObjectModel;

    #endregion

    public class BindableColor : BindableObject
    {
        public BindableColor(Color color, string name) : 
            base (ThreadContextType.Sync)
        {
            this.Color = color;
            this.Name = name;
        }

        private Color _color;
        public Color Color 
        {
            get
            {
                return _color;
            }
            set
            {
                this.UpdateOnChangeAndRaise<Color>(ref _color, value, "Color");
            }
        }

        private string _name;
        public string Name 
        {
            get
            {
                return _name;
            }
            set
            {
                this.UpdateOnChangeAndRaise<string>(ref _name, value, "Name");
            }
        }
        
        #region Overrides

        public override bool Equals(object obj)
        {
            // Null and any type other than Color or BindableColor return false before the casts
            // below run.
            if (obj == null || !(obj is Color) && !(obj is BindableColor))
            {
                return false;
            }
            
            Color other;

            if (obj is BindableColor)
            {
                other = (obj as BindableColor).Color;
            }
            else
            {
                other = (Color)(obj);
            }

            // Name takes no part here: Aqua and Cyan in Colors share one value, so their entries
            // compare equal.
            return this.Color.Equals(other);
            
        }


        #endregion
    }
}
