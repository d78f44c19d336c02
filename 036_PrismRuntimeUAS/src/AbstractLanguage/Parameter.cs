/*
 * Describes one named slot of an element: its declared Type, whether it is Optional, a Structure
 * template and an optional element Value. StringValue renders the slot by putting the value's
 * text, or the parameter name, in place of "@Value" in Structure. Assigning Value links the value
 * into its owning element's tree.
 */
using System;
using Prism.Runtime.Common.Graphs;
using System.Text;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    public class Parameter
    {
        private IElement val;
        private string name;
        private string type;
        private bool optional;
        private string structure;
        private IElement owner;
                
        public Parameter(string name,string type)
        {
            Optional = false;
            Name = name;
            Type=type;
            Value = null;
            structure="@Value";
            this.optional=false;
        }

        public Parameter(string name, string type,string structure):this(name,type)
        {
            Structure = structure;
        }

        /// <summary>
        /// The optional text is parsed by Convert.ToBoolean: "True" or "true" give true, and
        /// non-boolean text such as "yes" throws FormatException.
        /// </summary>
        public Parameter(string name, string type,string optional,string structure):this(name,type,structure)
        {
            Optional=Convert.ToBoolean(optional);            
        }

        public Parameter(string name,string type,string optional,string structure, IElement val):this(name,type,optional,structure)
        {
            Value=val;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Name of Parameter cant be null");
                }
                
                if (value == "")
                {
                    throw new ArgumentException("Name of Parameter cant be empty");
                }
                name = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Type of Parameter cant be null");                    
                }

                if (value == "")
                {
                    throw new ArgumentException("Type of Parameter cant be empty");
                }

                type = value;
            }
        }

        public IElement Value
        {
            get
            {
                return val;
            }
            set
            {
                // When the parameter has an Owner, a non-null value takes that element as its
                // Owner, is appended to its GraphChildren, and gets this parameter's position in
                // the owner's Parameters as its Ordinal. Each such assignment appends again, and
                // nothing here removes an earlier value from GraphChildren. Without an Owner the
                // value is only stored.
                if (value != null)
                {
                    if (this.Owner != null)
                    {
                        value.Owner = this.Owner;
                        // The cast requires every value to implement INode, as Element does.
                        this.Owner.AddNode((INode)value);
                        int ord = this.Owner.Parameters.IndexOf(this);
                        value.Ordinal = ord;
                    }
                }                
                
                val = value;
            }
        }

        public bool Optional
        {
            get
            {
                return this.optional;
            }
            set
            {
                this.optional=value;
            }
        }

        public string Structure
        {
            get
            {
                return this.structure;
            }
            set
            {
                this.structure=value;
            }
        }
        
        public IElement Owner
        {
            get
            {
                return this.owner;
            }
            set 
            {
                this.owner=value;
            }
        }


        public string StringValue()
        {
            StringBuilder sb=new StringBuilder();
            sb.Append(this.Structure);
            if (this.Value == null)
            {
                if (this.Optional)
                {
                    sb = new StringBuilder();
                }
                else
                {
                    sb.Replace("@Value",this.Name);
                }                
            }
            else
            {
                sb.Replace("@Value",this.Value.StringValue());
            }
            return sb.ToString();
        }
    }
}
