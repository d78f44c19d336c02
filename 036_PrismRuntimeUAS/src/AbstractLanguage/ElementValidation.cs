/*
 * Holds the single validity flag that Element.StringValue checks before expanding. Clone copies
 * the flag into a new object, so copied elements do not share it.
 */
using System;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    public class ElementValidation : ICloneable
    {
        private bool valid;

        public ElementValidation(bool valid)
        {
            this.valid=valid;
        }

        public bool Valid
        {
            get
            {
                return valid;
            }
            set
            {
                valid=value;
            }
        }

		#region ICloneable Members
		
		public object Clone()
		{
			return new ElementValidation(valid);
		}

		#endregion
    }
}
