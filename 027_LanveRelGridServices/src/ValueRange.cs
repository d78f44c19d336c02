/*
 * Represents a single cell value as a matrix range and caches its formatted text. Value computes
 * the masked text once and reuses it until the data-bound style changes or IsCachedValue is
 * cleared. UnMaskedValue always reads the raw base value. The range also carries a format style
 * and a bitmap for callers.
 */
using System;
#region Prism
using Prism.Libraries.QuestionComposition;
using System.Drawing;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.DataFormatting;
#endregion
using LanveRel.InformationSourceManager;

namespace LanveRel.GridServices
{
    public class ValueRange : MatrixRangeBase
    {
        private string cachedMaskedValue = string.Empty;
        private Style formatStyle;
        private Image bufferedBitmap = null;

        private bool isCachedValue;
        #region constructors
        public ValueRange()
            : base()
        {
        }

        public ValueRange(String value)
            : base(value)
        {
            // Starts as a 1x1 vertical cell. The parameterless constructor leaves these to the
            // base.
            this.width = 1;
            this.height = 1;
            this.direction = LayoutDirection.vertical;
        }
        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        public string UnMaskedValue
        {
            get { return base.Value; }
        }

        public override DataBoundStyle DataBoundStyle
        {
            get
            {
                return (base.DataBoundStyle);
            }
            set
            {
                base.DataBoundStyle = value;
                // A new style can carry a different mask, so the next Value read recomputes.
                isCachedValue = false;
            }
        }

        public override string Value
        {
            get
            {

                if (!isCachedValue)
                {
                    // The flag is set before computing, so a null result is cached too and not
                    // recomputed on later reads.
                    isCachedValue = true;
                    Mask mask;

                    // A numeric mask in the data-bound style takes precedence. Otherwise the
                    // current style's mask applies when ShowValues is on, null is returned when it
                    // is off, and the raw value is used when there is no current style.
                    if (this.DataBoundStyle != null && this.DataBoundStyle.TryGetValue<Mask>(StyleProperties.NumericMaskProperty, out mask))
                    {
                        cachedMaskedValue = mask.ApplyOn(this.UnMaskedValue);
                    }
                    else
                    {
                        if (this.CurrentStyle != null)
                        {
                            if (this.CurrentStyle.ShowValues)
                            {
                                //Masking
                                cachedMaskedValue = this.CurrentStyle.Mask.GetValue(UnMaskedValue);
                            }
                            else
                                cachedMaskedValue = null;

                        }
                        else
                            cachedMaskedValue = base.Value;
                    }
                }

                return cachedMaskedValue;
            }
            set
            {
                base.Value = value;
                if (value != null)
                {
                    // A non-null assignment is treated as final text: it becomes the cached value
                    // with no masking applied.
                    cachedMaskedValue = value;
                    isCachedValue = true;
                }

            }

        }

        public Style FormatStyle
        {
            get { return formatStyle; }
            set { formatStyle = value; }
        }

        public Image BufferedBitmap
        {
            get {  return bufferedBitmap; }
            set { bufferedBitmap = value; }
        }

        public bool IsCachedValue
        {
            get { return isCachedValue; }
            // Setting false makes the next Value read apply masking again. Setting true makes
            // Value return whatever is cached.
            set { isCachedValue = value; }
        }
    }
}
