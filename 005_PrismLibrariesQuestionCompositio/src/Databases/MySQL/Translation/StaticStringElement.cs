/*
 * Holds a string literal and renders it either as an N-prefixed, escaped SQL string or as raw
 * text, depending on the useQuote flag. The public field useQuote and the UseQuat property share
 * one value, which the constructor sets to true. Clone and ReferencesClone follow the same pattern
 * as the numeric element, rebuilding parameters and tags, and copy useQuote explicitly.
 */
using System;
using System.Collections;
using System.Text;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL.Translation
{
    public sealed class StaticStringElement : Element, IStaticStringElement
    {
        private string val;
        public bool useQuote;

        internal StaticStringElement(string val, string name)
        {
            this.val = val;
            Type = "StaticStringElement";
            Name = name;
            useQuote = true;
        }

        public string Value
        {
            get { return val; }
            set { val = value; }
        }

        public bool UseQuat
        {
            get { return useQuote; }
            set { useQuote = value; }
        }

        public override string StringValue()
        {
            // A null Value gives an empty builder, so it renders as N'' when quoted and as an
            // empty string when not.
            StringBuilder result = new StringBuilder(Value);
            if (useQuote)
            {
                // Backslashes are doubled and single quotes are doubled before the text is
                // wrapped. Example: O'Brien\x becomes N'O''Brien\\x'.
                result.Replace("\\", "\\\\");
                result.Replace("'", "''");
                return "N'" + result + "'";
            }
            else
            {
                // Unquoted text is returned exactly as stored, with no escaping at all.
                return (result.ToString());
            }
        }


        /// <summary>
        /// Deep cloning
        /// </summary>
        public override object Clone()
        {
            StaticStringElement clone = new StaticStringElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter tmpPar = new Parameter(Parameters[i].Name, Parameters[i].Type);
                tmpPar.Optional = Parameters[i].Optional;
                tmpPar.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                {
                    // A non-null parameter value is cloned through ICloneable, so it must
                    // implement that interface or the cast throws.
                    tmpPar.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();
                }
                clone.Parameters.Add(tmpPar);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tmpTag = new Tag(Tags[i].Name);
                tmpTag.Value = Tags[i].Value;
                clone.Tags.Add(tmpTag);
            }

            // Needed because the constructor has just set useQuote back to true; without this line
            // an unquoted element would render quoted after cloning.
            clone.useQuote = useQuote;
            clone.Name = Name;
            clone.Expression = Expression;
            clone.Type = Type;
            clone.NumberOfParameters = NumberOfParameters;
            clone.NumberOfTags = NumberOfTags;

            clone.TypesExplorer = TypesExplorer;
            return clone;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticStringElement clone = new StaticStringElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter tmpPar = new Parameter(Parameters[i].Name, Parameters[i].Type);
                tmpPar.Optional = Parameters[i].Optional;
                tmpPar.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                {
                    // Values take the ReferencesClone path so nested elements use the same list
                    // and index and can register their clones.
                    tmpPar.Value = Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                clone.Parameters.Add(tmpPar);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tmpTag = new Tag(Tags[i].Name);
                tmpTag.Value = Tags[i].Value;
                clone.Tags.Add(tmpTag);
            }

            // Copied for the same reason as in Clone, since the constructor resets the flag to
            // true.
            clone.useQuote = useQuote;
            clone.Name = Name;
            clone.Expression = Expression;
            clone.Type = Type;
            clone.NumberOfParameters = NumberOfParameters;
            clone.NumberOfTags = NumberOfTags;

            clone.TypesExplorer = TypesExplorer;
            // When this element is a key of index, its clone is appended to referencesList after
            // any entries its parameter values added.
            if (index.Contains(this))
            {
                referencesList.Add(clone);
            }
            return clone;
        }
    }
}
