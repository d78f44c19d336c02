/*
 * Holds a string literal in a SQL script element tree and renders it either as a quoted Unicode
 * literal or as raw text, depending on a quoting flag. Clone and ReferencesClone rebuild the
 * element from its value and name, then copy parameters, tags, metadata and the quoting flag.
 * ReferencesClone also copies child values through ReferencesClone and records the copy when the
 * original is a key of its index.
 */
using System;
using System.Linq;
using System.Text;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation
{
    /// <summary>
    /// Represents a constant value.
    /// </summary>
    [Serializable]
    public sealed class StaticStringElement :
    Element,
    IStaticStringElement
    {
        private string val = null;
        /// <summary>
        /// Quoting flag, exposed both as this public field and through UseQuat, and both read and
        /// write the same value.
        /// </summary>
        public Boolean useQuote;


        internal StaticStringElement(string val, string name)
        {
            this.val = val;
            this.Type = "StaticStringElement";
            this.Name = name;
            // New elements quote by default. The SQL Server generator sets UseQuat to false for
            // schema names, which must appear as bare text.
            this.useQuote = true;
        }

        #region IStaticStringElement Members

        /// <summary>
        /// Static value
        /// </summary>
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

        public bool UseQuat
        {
            get
            {
                return useQuote;
            }
            set
            {
                useQuote = value;
            }
        }

        #endregion

        #region IElement Members

        /// <summary>
        /// Gets a standard representing string of this element.
        /// </summary>
        public override string StringValue()
        {
            // A null Value gives an empty builder, so the result is N'' when quoting and an empty
            // string otherwise.
            StringBuilder tempStr = new StringBuilder(Value);
            if (this.useQuote)
            {
                // Doubling each single quote keeps the text inside one literal, so O'Brien renders
                // as N'O''Brien'. The N prefix marks a Unicode string literal in SQL Server.
                tempStr.Replace("'", "''");
                return ("N'" + tempStr.ToString() + "'");
            }

            // Unquoted text is returned as stored, with no escaping.
            return tempStr.ToString();
        }
        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            StaticStringElement copiedDatum = new StaticStringElement(this.val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    parameter.Value = (IElement)((ICloneable)this.Parameters[i].Value).Clone();
                }
                copiedDatum.Parameters.Add(parameter);
            }
            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag newTag = new Tag(this.Tags[i].Name);
                newTag.Value = this.Tags[i].Value;
                copiedDatum.Tags.Add(newTag);
            }
            // Needed because the constructor resets useQuote to true. Without this line, an
            // unquoted element would come out quoted in its copy.
            copiedDatum.useQuote = this.useQuote;
            copiedDatum.Name = this.Name;
            copiedDatum.Expression = this.Expression;
            copiedDatum.Type = this.Type;
            copiedDatum.NumberOfParameters = this.NumberOfParameters;
            copiedDatum.NumberOfTags = this.NumberOfTags;
            copiedDatum.TypesExplorer = this.TypesExplorer;
            return copiedDatum;
        }

        public override IElement ReferencesClone(
            System.Collections.ArrayList referencesList,
            System.Collections.Hashtable index)
        {
            StaticStringElement copiedDatum = new StaticStringElement(this.val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    // Child values are copied through ReferencesClone, so they can be recorded in
                    // referencesList too. They are added before this element's copy.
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
            copiedDatum.useQuote = this.useQuote;
            copiedDatum.Name = this.Name;
            copiedDatum.Expression = this.Expression;
            copiedDatum.Type = this.Type;
            copiedDatum.NumberOfParameters = this.NumberOfParameters;
            copiedDatum.NumberOfTags = this.NumberOfTags;
            copiedDatum.TypesExplorer = this.TypesExplorer;

            // Hashtable.Contains checks keys, so the copy is recorded only when this original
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
