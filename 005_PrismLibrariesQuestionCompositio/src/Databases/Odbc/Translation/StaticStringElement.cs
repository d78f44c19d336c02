/*
 * Represents a string literal, rendered either as a quoted SQL string or as raw text depending on
 * a flag that defaults to on. Clone and ReferencesClone build a new instance. They copy
 * parameters, tags, metadata and the quoting flag, and ReferencesClone also records the copy when
 * this instance is a key of the index table.
 */
using System;
using System.Collections;
using System.Text;

using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc.Translation
{
    /// <summary>
    /// Static String Element for example: 'Jan', 'XYZ', 'Dollar' etc.
    /// </summary>
    public sealed class StaticStringElement : Element, IStaticStringElement
    {
        private string val;

        /// <summary>
        /// The public field and the UseQuat property read and write the same flag. The constructor
        /// sets it to true.
        /// </summary>
        public bool useQuote;
		
		internal StaticStringElement(string val, string name)
		{
			this.val = val;
			this.Type = "StaticStringElement";
			this.Name = name;
            this.useQuote = true;
		}

        #region IStaticStringElement Members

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

        #endregion

        /// <summary>
        /// With quoting on, each single quote is doubled and the result is wrapped in quotes.
        /// Example: O'Brien becomes 'O''Brien'. With quoting off, the raw text is returned without
        /// any escaping. A null Value gives an empty StringBuilder, so quoting yields ''.
        /// </summary>
        public override string StringValue()
        {
            StringBuilder sb = new StringBuilder(this.Value);

            if (useQuote)
            {
                sb.Replace("'", "''");

                return ("'" + sb.ToString() + "'");
            }

            return sb.ToString();
        }

        public override object Clone()
        {
            StaticStringElement sse = new StaticStringElement(val, Name);

            for (int ii = 0; ii < Parameters.Count; ii++)
            {
                // Each Parameter is rebuilt from Name and Type, with Optional and Structure
                // copied. A non-null value is copied through its own Clone.
                Parameter p = new Parameter(((Parameter)Parameters[ii]).Name, ((Parameter)Parameters[ii]).Type);
                p.Optional = ((Parameter)Parameters[ii]).Optional;
                p.Structure = ((Parameter)Parameters[ii]).Structure;
                if (((Parameter)Parameters[ii]).Value != null)
                {
                    p.Value = (IElement)((IElement)((Parameter)Parameters[ii]).Value).Clone();
                }
                sse.Parameters.Add(p);
            }
            for (int ii = 0; ii < Tags.Count; ii++)
            {
                // Tags are new objects, but each Value is assigned directly from the source tag.
                Tag p = new Tag(((Tag)Tags[ii]).Name);
                p.Value = ((Tag)Tags[ii]).Value;
                sse.Tags.Add(p);
            }
            // The constructor always resets useQuote to true, so the flag has to be copied here,
            // or an unquoted source would produce a quoted copy.
            sse.useQuote = this.useQuote;
            sse.Name = Name;


            sse.Expression = Expression;
            sse.Type = Type;
            sse.NumberOfParameters = NumberOfParameters;
            sse.NumberOfTags = NumberOfTags;
            sse.TypesExplorer = this.TypesExplorer;

            return sse;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticStringElement sse = new StaticStringElement(val, Name);

            for (int ii = 0; ii < Parameters.Count; ii++)
            {
                Parameter p = new Parameter(((Parameter)Parameters[ii]).Name, ((Parameter)Parameters[ii]).Type);
                p.Optional = ((Parameter)Parameters[ii]).Optional;
                p.Structure = ((Parameter)Parameters[ii]).Structure;
                if (((Parameter)Parameters[ii]).Value != null)
                {
                    // ReferencesClone is passed the same referencesList and index, so referenced
                    // elements inside parameter values are recorded in the shared list.
                    p.Value = ((IElement)((Parameter)Parameters[ii]).Value).ReferencesClone(referencesList, index);
                }
                sse.Parameters.Add(p);
            }
            for (int ii = 0; ii < Tags.Count; ii++)
            {
                Tag p = new Tag(((Tag)Tags[ii]).Name);
                p.Value = ((Tag)Tags[ii]).Value;
                sse.Tags.Add(p);
            }
            // Copied for the same reason as in Clone: the constructor has just set the flag back
            // to true.
            sse.useQuote = this.useQuote;
            sse.Name = Name;


            sse.Expression = Expression;
            sse.Type = Type;
            sse.NumberOfParameters = NumberOfParameters;
            sse.NumberOfTags = NumberOfTags;
            sse.TypesExplorer = this.TypesExplorer;

            // The copy is added only when this instance is a key of index; Hashtable.Contains
            // checks keys.
            if (index.Contains(this))
            {
                referencesList.Add(sse);
            }
            return sse;
        }
    }
}
