/*
 * Holds a numeric literal as an element whose text form comes from a shared number formatter. Both
 * clone methods build a new element from the same value and name, then copy each parameter
 * (cloning non-null parameter values), copy tags by name and value, and copy the remaining element
 * properties. ReferencesClone also records the copy in referencesList when the original is a key
 * of index, so callers can find copies of referenced elements.
 */
using System;
using System.Collections;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using System.Globalization;


namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks.Translation
{
    /// <summary>
    /// A UAS class with static value that represents a numeric.
    /// </summary>
    public sealed class StaticNumericElement : Element, IStaticNumericElement
    {
        /// <summary>
        /// Stored as object, so any boxed value can be held; how it becomes SQL text is decided
        /// only in StringValue.
        /// </summary>
        private object val;

        /// <summary>
        /// Type is always set to the literal "StaticNumericElement" here; the clone methods later
        /// overwrite it with the original's Type.
        /// </summary>
        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            this.Type = "StaticNumericElement";
            this.Name = name;
        }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        ///<returns>The value.</returns>
        public object Value
        {
            get { return val; }
            set { val = value; }
        }
		/// <summary>
		/// Gets the current static element formula value (the number) in string format.
		/// </summary>
        public override string StringValue()
        {
            // The raw value is handed over unchanged, so its text representation depends entirely
            // on FormatStaticNumber.
            return Databases.Translation.Helpers.FormatStaticNumber(this.Value);
        }
        /// <summary>
        /// Clone this element.
        /// </summary>
        /// <returns>A clone of this element..</returns>
        public override object Clone()
        {
            // The value object itself is shared between original and clone, not copied.
            StaticNumericElement t = new StaticNumericElement(this.val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter p = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                p.Optional = this.Parameters[i].Optional;
                p.Structure = this.Parameters[i].Structure;

                // Null parameter values stay null; non-null values must implement ICloneable or
                // the cast throws InvalidCastException.
                if (this.Parameters[i].Value != null)
                    p.Value = (IElement)((ICloneable)this.Parameters[i].Value).Clone();

                t.Parameters.Add(p);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                // Tag values are assigned, not cloned, so reference-type tag values are shared
                // with the original.
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;

                t.Tags.Add(tag);
            }
            // Name and Type were already set by the constructor; these lines reassign them from
            // the original, so a Type changed after construction carries over.
            t.Name = this.Name;
            t.Expression = this.Expression;
            t.Type = this.Type;
            t.NumberOfParameters = this.NumberOfParameters;
            t.NumberOfTags = this.NumberOfTags;
            t.TypesExplorer = this.TypesExplorer;
            return t;
        }
        /// <summary>
        /// Clone this element, taking into account references between objects.
        /// </summary>
        /// <param name="referencesList">References list.</param>
        /// <param name="index">Index.</param>
        /// <returns>Returns a clone of this element.</returns>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticNumericElement t = new StaticNumericElement(this.val, this.Name);
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter p = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                p.Optional = this.Parameters[i].Optional;
                p.Structure = this.Parameters[i].Structure;

                if (this.Parameters[i].Value != null)
                    p.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);

                t.Parameters.Add(p);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;

                t.Tags.Add(tag);
            }
            t.Name = this.Name;
            t.Expression = this.Expression;
            t.Type = this.Type;
            t.NumberOfParameters = this.NumberOfParameters;
            t.NumberOfTags = this.NumberOfTags;
            t.TypesExplorer = this.TypesExplorer;

            // Hashtable.Contains checks keys. For example, if index holds this element, t is added
            // only after all its parameters have added their own copies, so children appear in
            // referencesList before their parent.
            if (index.Contains(this))
                referencesList.Add(t);

            return t;
        }
    }
}
