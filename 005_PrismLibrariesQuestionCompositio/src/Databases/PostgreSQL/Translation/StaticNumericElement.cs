/*
 * Holds a numeric literal inside a SQL script element tree and renders it as text by passing the
 * stored value to Helpers.FormatStaticNumber. Clone and ReferencesClone each build a new element
 * from the same value and name, then copy parameters, tags and element metadata onto it. They
 * differ in how child parameter values are copied, and ReferencesClone also records the copy when
 * the original is listed in its index.
 */
using System;
using System.Linq;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation
{
    /// <summary>
    /// Represents a numeric element.
    /// </summary>
    [Serializable]
    public sealed class StaticNumericElement :
    Element,
    IStaticNumericElement
    {
        /// <summary>
        /// Stored as object with no type check, so StringValue receives whatever the caller
        /// assigned, including null.
        /// </summary>
        private object val = null;

        /// <summary>
        /// Internal, so code outside this assembly cannot construct the element directly. The Type
        /// set here is later overwritten with the source's Type when the element is cloned.
        /// </summary>
        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            this.Type = "StaticNumericElement";
            this.Name = name;
        }

        /// <summary>
        /// Static value
        /// </summary>
        #region IStaticNumericElement Members

        public object Value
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
        #endregion

        #region IElement Members

        /// <summary>
        /// Gets a standard representing string of this element.
        /// </summary>
        public override string StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(Value);
        }
        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            StaticNumericElement copiedDatum = new StaticNumericElement(this.val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;
                // A null parameter value stays null in the copy. Any other value must implement
                // ICloneable, or the cast throws InvalidCastException.
                if (this.Parameters[i].Value != null)
                {
                    parameter.Value = (IElement)((ICloneable)this.Parameters[i].Value).Clone();
                }
                copiedDatum.Parameters.Add(parameter);
            }
            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag newTag = new Tag(this.Tags[i].Name);
                // Tag values are assigned directly, while parameter values are cloned.
                newTag.Value = this.Tags[i].Value;
                copiedDatum.Tags.Add(newTag);
            }
            copiedDatum.Name = this.Name;
            copiedDatum.Expression = this.Expression;
            copiedDatum.Type = this.Type;
            // Both counts are copied as stored rather than recounted from the copied Parameters
            // and Tags collections.
            copiedDatum.NumberOfParameters = this.NumberOfParameters;
            copiedDatum.NumberOfTags = this.NumberOfTags;
            copiedDatum.TypesExplorer = this.TypesExplorer;
            return copiedDatum;
        }

        public override IElement ReferencesClone(
            System.Collections.ArrayList referencesList,
            System.Collections.Hashtable index)
        {
            StaticNumericElement copiedDatum = new StaticNumericElement(this.val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    // Copying through ReferencesClone lets every descendant add its own copy to
                    // referencesList. Because this loop runs before the index check below, child
                    // copies are appended before this element's copy.
                    parameter.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                copiedDatum.Parameters.Add(parameter);
            }
            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag newTag = new Tag(this.Tags[i].Name);
                newTag.Value = this.Tags[i].Value;
                copiedDatum.Tags.Add(newTag);
            }
            copiedDatum.Name = this.Name;
            copiedDatum.Expression = this.Expression;
            copiedDatum.Type = this.Type;
            copiedDatum.NumberOfParameters = this.NumberOfParameters;
            copiedDatum.NumberOfTags = this.NumberOfTags;
            copiedDatum.TypesExplorer = this.TypesExplorer;

            // Hashtable.Contains tests keys, so the copy is recorded only when this original
            // element is a key of index.
            if (index.Contains(this))
            {
                referencesList.Add(copiedDatum);
            }

            return copiedDatum;
        }
        #endregion
    }

}
