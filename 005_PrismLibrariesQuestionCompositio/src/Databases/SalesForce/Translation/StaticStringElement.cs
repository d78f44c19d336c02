/*
 * Holds a text literal for the SQL Server translation and renders it either as a quoted N'...'
 * string literal or as raw text, depending on the useQuote flag. Quoting is on by construction;
 * SqlServerScriptGenerator turns it off for schema names so they come out as bare identifiers.
 * Clone and ReferencesClone rebuild the element with the same text, copy parameters, tags and the
 * remaining Element settings, and carry the quoting flag over so a copy renders exactly like its
 * source.
 */
using System;
using System.Text;

using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation
{
    public sealed class StaticStringElement : Element, Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement
    {
        private string val;
        /// <summary>
        /// The public field and the UseQuat property read and write the same flag.
        /// </summary>
        public bool useQuote;
        internal StaticStringElement(string val, string name)
        {
            this.val = val;
            this.Type = "StaticStringElement";
            this.Name = name;
            // New elements default to quoted output.
            this.useQuote = true;
        }

        // Property to get and set the Value
        public string Value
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

        public bool UseQuat
        {
            get
            {
                return this.useQuote;
            }
            set
            {
                this.useQuote = value;
            }
        }
        /// <summary>
        /// With quoting on, each single quote is doubled and the text is wrapped as a SQL Server
        /// Unicode literal, so O'Brien renders as N'O''Brien'. With quoting off the text is
        /// returned as it stands, with no doubling of quotes.
        /// </summary>
        public override string StringValue()
        {
            StringBuilder val_builder = new StringBuilder(this.Value);
            if (this.useQuote)
            {
                val_builder.Replace("'", "''");
            return "N'" + val_builder.ToString() + "'";
        }
            else
                return val_builder.ToString();
        }

        public override object Clone()
        {
            // The constructor resets useQuote to true, which is why the flag is copied back
            // explicitly below.
            StaticStringElement res = new StaticStringElement(this.val, this.Name);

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
                    // Parameter values are duplicated through ICloneable, while tag values below
                    // are assigned as they are rather than cloned.
                    param.Value = (Prism.Runtime.UAS.AbstractLanguage.IElement)((ICloneable)this.Parameters[i].Value).Clone();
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
            res.useQuote = this.useQuote;
            res.Name = this.Name;
            res.Expression = this.Expression;
            res.Type = this.Type;
            res.NumberOfParameters = this.NumberOfParameters;
            res.NumberOfTags = this.NumberOfTags;
            res.TypesExplorer = this.TypesExplorer;

            return res;

        }

        /// <summary>
        /// Same copy as Clone, but parameter values are duplicated through ReferencesClone so
        /// referencesList and index travel down the element tree.
        /// </summary>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            StaticStringElement res = new StaticStringElement(this.val, this.Name);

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
            res.useQuote = this.useQuote;
            res.Name = this.Name;
            res.Expression = this.Expression;
            res.Type = this.Type;
            res.NumberOfParameters = this.NumberOfParameters;
            res.NumberOfTags = this.NumberOfTags;
            res.TypesExplorer = this.TypesExplorer;

            // A copy is recorded in referencesList only when the source element is a key in index;
            // children copied above are recorded before this element.
            if (index.Contains(this))
            {
                referencesList.Add(res);
            }

            return res;
        }
    }
}
