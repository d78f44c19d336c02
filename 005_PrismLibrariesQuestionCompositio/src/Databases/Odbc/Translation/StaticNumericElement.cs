/*
 * Represents a numeric literal whose value is held as an untyped object. Text output is delegated
 * to a shared formatting helper. The two clone methods copy the value, parameters, tags and
 * element metadata into a new instance; ReferencesClone also records the copy when this instance
 * is a key of the index table.
 */
using System;
using System.Collections;

using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc.Translation
{
    /// <summary>
    /// Static Numeric Element for example: 345, 3.56, 445.78 etc.
    /// </summary>
    public sealed class StaticNumericElement : Element, IStaticNumericElement
    {
        /// <summary>
        /// Any object is accepted; neither the constructor nor the Value setter checks that it is
        /// numeric.
        /// </summary>
        private object val;
        
        internal StaticNumericElement(object val, string name)
		{
			this.val =  val;	
			this.Type = "StaticNumericElement";
			this.Name = name;
		}

        #region IStaticNumericElement Members

        public object Value
        {
            get { return val; }
            set { val = value; }
        }

        #endregion

        /// <summary>
        /// Output is culture-independent. Decimal is tried first so exact values keep their digits,
        /// then double, then the raw text. Parsing uses the invariant culture, so "3.56" parses the
        /// same way whatever the current culture is.
        /// </summary>
        public override string StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(Value);
        }

        public override object Clone()
        {
            // The same val object is handed to the copy, not a converted or parsed value.
            StaticNumericElement sne = new StaticNumericElement(val, Name);

            for (int ii = 0; ii < Parameters.Count; ii++)
            {
                // Each Parameter is rebuilt from Name and Type, then Optional and Structure are
                // copied. A non-null parameter value is an element and is copied with its own
                // Clone, so the two instances do not share it.
                Parameter p = new Parameter(((Parameter)Parameters[ii]).Name, ((Parameter)Parameters[ii]).Type);
                p.Optional = ((Parameter)Parameters[ii]).Optional;
                p.Structure = ((Parameter)Parameters[ii]).Structure;
                if (((Parameter)Parameters[ii]).Value != null)
                {
                    p.Value = (IElement)((IElement)((Parameter)Parameters[ii]).Value).Clone();
                }
                sne.Parameters.Add(p);
            }
            for (int ii = 0; ii < Tags.Count; ii++)
            {
                // Tags are new Tag objects, but each Value is assigned directly from the source
                // tag.
                Tag p = new Tag(((Tag)Tags[ii]).Name);
                p.Value = ((Tag)Tags[ii]).Value;
                sne.Tags.Add(p);
            }
            sne.Name = Name;
            sne.Expression = Expression;
            sne.Type = Type;
            // The counts are copied as stored, not recomputed from the copied Parameters and Tags
            // lists.
            sne.NumberOfParameters = NumberOfParameters;
            sne.NumberOfTags = NumberOfTags;
            sne.TypesExplorer = this.TypesExplorer;

            return sne;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticNumericElement sne = new StaticNumericElement(val, Name);

            for (int ii = 0; ii < Parameters.Count; ii++)
            {
                Parameter p = new Parameter(((Parameter)Parameters[ii]).Name, ((Parameter)Parameters[ii]).Type);
                p.Optional = ((Parameter)Parameters[ii]).Optional;
                p.Structure = ((Parameter)Parameters[ii]).Structure;
                if (((Parameter)Parameters[ii]).Value != null)
                {
                    // Parameter values go through ReferencesClone with the same referencesList and
                    // index, so referenced elements inside them are recorded in the same shared
                    // list.
                    p.Value = ((IElement)((IElement)((Parameter)Parameters[ii]).Value).ReferencesClone(referencesList, index));
                }
                sne.Parameters.Add(p);
            }
            for (int ii = 0; ii < Tags.Count; ii++)
            {
                Tag p = new Tag(((Tag)Tags[ii]).Name);
                p.Value = ((Tag)Tags[ii]).Value;
                sne.Tags.Add(p);
            }
            sne.Name = Name;
            sne.Expression = Expression;
            sne.Type = Type;
            sne.NumberOfParameters = NumberOfParameters;
            sne.NumberOfTags = NumberOfTags;
            sne.TypesExplorer = this.TypesExplorer;

            // Hashtable.Contains checks keys: the copy is added to referencesList only when this
            // instance is a key of index.
            if (index.Contains(this))
            {

                referencesList.Add(sne);
            }
            return sne;
        }
	}
}
