/*
 * Holds a required, non-null name and an optional value that may be null or changed freely.
 */
using System;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    /// <summary>
    /// A named tag with an optional value.
    /// </summary>
    public class Tag
    {
        
        private String val;
        private String name;

        public Tag(String name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Chains to the name constructor first, so a null name throws before any value is set.
        /// </summary>
        public Tag(String name, String val) : this(name)
        {
            this.Value = val;
        }

        public String Name 
        {
            get 
            {
                return name;
            }
            set 
            {
                // Every constructor goes through this setter, so a null name is rejected here.
                if ( value == null )
                {
                    throw new ArgumentNullException("Name of Tag cant be null");
                }
                name  = value;
            }
        }

        public String Value
        {
            get 
            {
                return val;
            }
            set 
            {
                val = value;
            }
        }
    }
}
