using System;
using System.Collections;
using System.Globalization;



using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;


namespace Prism.Libraries.QuestionComposition.Databases.SQLite.Translation
{
    /// <summary>
    /// Represents a static numeric scalar that resides on the database server.
    /// </summary>
    public sealed class StaticNumericElement : Element, IStaticNumericElement
    {
        /// <summary>
        /// Holds any boxed numeric type; StringValue reads it through ToString, so it must not be
        /// null.
        /// </summary>
        private object val;

        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            this.Type = "StaticNumericElement";
            this.Name = name;
        }

        /// <summary>
        /// Gets or sets the value.
        /// This numeric value can be set using binary, byte, sbyte, double, decimal, float, int, uint, long, ulong, short, or ushort.
        /// </summary>
        public object Value
        {
            get { return this.val; }
            set { this.val = value; }
        }

        /// <summary>
        /// Gets the current element string value in SQL slang.
        /// </summary>
        /// <returns>Element Value</returns>
        public override String StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(this.Value);
        }

        public override object Clone()
        {
            // Value is passed along as the same object, while parameters and tags are copied one
            // by one.
            StaticNumericElement el = new StaticNumericElement(val, this.Name);

            // clone all parameters
            for(int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;
                if(this.Parameters[i].Value != null)
                    parameter.Value = (IElement)this.Parameters[i].Value.Clone();
                el.Parameters.Add(parameter);
            }
            
            // clone all tags
            for(int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;
                el.Tags.Add(tag);
            }

            // set all member variables
            el.Name = this.Name;
            el.Expression = this.Expression;
            el.Type = this.Type;
            el.NumberOfParameters = this.NumberOfParameters;
            el.NumberOfTags = this.NumberOfTags;
            el.TypesExplorer = this.TypesExplorer;

            return el;
        }

        /// <summary>
        /// Works like Clone, but nested elements are copied through ReferencesClone so the same
        /// index and list apply to the whole tree.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticNumericElement el = new StaticNumericElement(val, this.Name);

            // clone all parameters
            for(int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;
                if(this.Parameters[i].Value != null)
                    parameter.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);
                el.Parameters.Add(parameter);
            }
            
            // clone all tags
            for(int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;
                el.Tags.Add(tag);
            }

            // set all member variables
            el.Name = this.Name;
            el.Expression = this.Expression;
            el.Type = this.Type;
            el.NumberOfParameters = this.NumberOfParameters;
            el.NumberOfTags = this.NumberOfTags;
            el.TypesExplorer = this.TypesExplorer;

            // When this element is in the index, its copy is recorded, so the caller can find the
            // new counterparts of referenced elements.
            if(index.Contains(this))
                referencesList.Add(el);

            return el;
        }
    }
}
