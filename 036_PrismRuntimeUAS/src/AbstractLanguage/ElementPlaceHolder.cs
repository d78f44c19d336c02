/*
 * Stands in for another element: its text and validity come from the wrapped element when one is
 * set, and from fixed fallbacks when none is.
 */
namespace Prism.Runtime.UAS.AbstractLanguage
{
    public class ElementPlaceHolder : Element
    {
        private IElement placeHolderElement;
        private string stringValue;
        public ElementPlaceHolder(IElement elemnt)
        {
            placeHolderElement = elemnt;
        }

        public ElementPlaceHolder():this(null)
        {

        }

        /// <summary>
        /// Prefers the text captured when PlaceHolderElement was last assigned, so later changes to
        /// the wrapped element do not show. An element given to the constructor has no captured
        /// text and is rendered live. With no wrapped element the result is a single space.
        /// </summary>
        public override string StringValue()
        {
            if (placeHolderElement != null)
            {
                if (this.stringValue != null && this.stringValue != "")
                {
                    return this.stringValue;
                }
                return this.placeHolderElement.StringValue();
            }
            else
            {
                return " ";
            }
        }

        /// <summary>
        /// Valid is recomputed on every read from whether an element is wrapped, overwriting
        /// whatever the validation object held before.
        /// </summary>
        public override ElementValidation Validation
        {
            get
            {
                if (this.PlaceHolderElement != null)
                {
                    this.validation.Valid = true;
                }
                else
                {
                    this.validation.Valid = false;
                }
                return validation;
            }
            set
            {
                validation = value;
            }
        }

        public IElement PlaceHolderElement
        {
            get
            {
                return placeHolderElement;
            }
            set
            {
                placeHolderElement = value;
                // This snapshot is what StringValue returns, as long as it is not empty.
                this.stringValue = value.StringValue();
            }
        }
    }
}
