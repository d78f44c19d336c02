/*
 * Holds a numeric literal as an abstract-language element for the SQL translation and renders it
 * through Helpers.FormatStaticNumber. The value is kept as an untyped object, so the formatting
 * helper alone decides how it is written. Clone and ReferencesClone build a fresh element with the
 * same value and then copy parameters, tags and the remaining Element settings; they differ in how
 * nested parameter values are duplicated and in ReferencesClone recording copies of indexed
 * elements.
 */
using System;

using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation
{
    public sealed class StaticNumericElement : Element, Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement
    {
        private object val;
        /// <summary>
        /// The constructor is internal, and Type is set to the same name SqlServerScriptGenerator
        /// passes to CreateElement for numeric elements.
        /// </summary>
        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            this.Type = "StaticNumericElement";
            this.Name = name;
        }

        // Property to get and set the Value
        public object Value
        {
            get
            {
                return this.val;
            }
            set
            {
                this.val = value;
            }
        }
        /// <summary>
        /// Rendering depends only on Value; parameters and tags play no part in the output.
        /// </summary>
        public override string StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(this.Value);
        }

        public override object Clone()
        {
            // The stored value object is handed to the copy as is.
            StaticNumericElement res = new StaticNumericElement(this.val, this.Name);

            // putting parameters
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter param = new Parameter(
                    this.Parameters[i].Name, this.Parameters[i].Type);
                param.Optional = this.Parameters[i].Optional;
                param.Structure = this.Parameters[i].Structure;
                // clone the value
                if (this.Parameters[i].Value != null)
                {
                    // Parameter values are duplicated through ICloneable, so the copy shares no
                    // parameter elements with the source; a value that does not implement
                    // ICloneable makes the cast throw InvalidCastException.
                    param.Value = (Prism.Runtime.UAS.AbstractLanguage.IElement)((ICloneable)this.Parameters[i].Value).Clone();
                }
                res.Parameters.Add(param);
            }

            // putting tags
            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                // Tag values are assigned as they are rather than cloned.
                tag.Value = this.Tags[i].Value;
                res.Tags.Add(tag);
            }

            // copying all the rest...
            res.Name = this.Name;
            res.Expression = this.Expression;
            res.Type = this.Type;
            res.NumberOfParameters = this.NumberOfParameters;
            res.NumberOfTags = this.NumberOfTags;
            res.TypesExplorer = this.TypesExplorer;

            return res;

        }


        /// <summary>
        /// Works like Clone but duplicates parameter values through ReferencesClone, passing
        /// referencesList and index down the whole element tree.
        /// </summary>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            StaticNumericElement res = new StaticNumericElement(this.val, this.Name);

            // putting parameters
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter param = new Parameter(
                    this.Parameters[i].Name, this.Parameters[i].Type);
                param.Optional = this.Parameters[i].Optional;
                param.Structure = this.Parameters[i].Structure;
                // clone the value
                if (this.Parameters[i].Value != null)
                {
                    param.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                res.Parameters.Add(param);
            }

            // putting tags
            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;
                res.Tags.Add(tag);
            }

            // copying all the rest...
            res.Name = this.Name;
            res.Expression = this.Expression;
            res.Type = this.Type;
            res.NumberOfParameters = this.NumberOfParameters;
            res.NumberOfTags = this.NumberOfTags;
            res.TypesExplorer = this.TypesExplorer;

            // When this element is a key in index, its new copy is appended to referencesList;
            // since children are copied first, their entries land before their parent's.
            if (index.Contains(this))
            {
                referencesList.Add(res);
            }

            return res;
        }
    }
}
