/*
 * Holds a string fragment in the Hydra element tree. It renders either as an escaped N'...'
 * literal or as raw text, depending on useQuote. Clone and ReferencesClone rebuild the element
 * with its parameters and tags. Both copy useQuote explicitly, because the constructor resets it.
 * ReferencesClone also adds the clone to referencesList when the original is in the index.
 */
using System;
using System.Linq;
using System.Text;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra.Translation
{
    public sealed class StaticStringElement : Element, IStaticStringElement
    {
        private string val;
        /// <summary>
        /// A public field, true by default and read by StringValue. HydraScriptGenerator sets it to
        /// false directly for raw function text.
        /// </summary>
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
            get
            {
                return val;
            }
            set
            {
                val = value;
            }
        }

        /// <summary>
        /// The getter returns false whatever was set. The setter writes useQuote, which is how
        /// CreateSqlTableScriptElements renders schema names unquoted.
        /// </summary>
        public bool UseQuat
        {
            get
            {
                return false;
            }
            set
            {
                useQuote = value;
            }
        }

        public override string StringValue()
        {
            System.Text.StringBuilder strBldV = new System.Text.StringBuilder(Value);
            if (useQuote)
            {
                // Doubles each single quote before wrapping, so O'Brien renders as N'O''Brien'. A
                // null Value gives an empty builder and renders as N''.
                strBldV.Replace("'", "''");
                return "N'" + strBldV.ToString() + "'";
            }
            // Unquoted text is returned with no escaping at all.
            return strBldV.ToString();
        }

        public override object Clone()
        {
            // Parameter values are deep-copied through ICloneable, while tag values are shared by
            // reference.
            StaticStringElement myClone = new StaticStringElement(val, Name);
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(
                    Parameters[i].Name,
                    Parameters[i].Type);
                parameter.Optional = Parameters[i].Optional;
                parameter.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                {
                    parameter.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();
                }
                myClone.Parameters.Add(parameter);
            }

            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tag = new Tag(Tags[i].Name);
                tag.Value = Tags[i].Value;
                myClone.Tags.Add(tag);
            }
            // The constructor always sets useQuote to true, so without this copy an unquoted
            // element would clone as quoted.
            myClone.useQuote = this.useQuote;

            myClone.Name = Name;
            myClone.Expression = Expression;
            myClone.Type = Type;
            myClone.NumberOfParameters = NumberOfParameters;
            myClone.NumberOfTags = NumberOfTags;
            myClone.TypesExplorer = TypesExplorer;
            return myClone;
        }

        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            // Parameter values are cloned through their own ReferencesClone with the same list and
            // index.
            StaticStringElement myClone = new StaticStringElement(val, Name);
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(
                    Parameters[i].Name,
                    Parameters[i].Type);
                parameter.Optional = Parameters[i].Optional;
                parameter.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                {
                    parameter.Value = (IElement)Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                myClone.Parameters.Add(parameter);
            }

            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tag = new Tag(Tags[i].Name);
                tag.Value = Tags[i].Value;
                myClone.Tags.Add(tag);
            }
            myClone.useQuote = this.useQuote;

            myClone.Name = Name;
            myClone.Expression = Expression;
            myClone.Type = Type;
            myClone.NumberOfParameters = NumberOfParameters;
            myClone.NumberOfTags = NumberOfTags;
            myClone.TypesExplorer = TypesExplorer;

            //clone node in case it is a reference
            if (index.Contains(this))
            {
                // The original is looked up in the index, but its clone is what gets recorded.
                referencesList.Add(myClone);
            }
            return myClone;
        }

        
    }
}
