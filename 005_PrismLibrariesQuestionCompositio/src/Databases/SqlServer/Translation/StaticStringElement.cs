/*
 * Holds a string literal and renders it as SQL Server text: by default it is quoted as a Unicode
 * literal, and when quoting is turned off it is written raw. Clone and ReferencesClone copy the
 * value, parameters, tags and quoting flag in the same way as the numeric element. ReferencesClone
 * also records the copy in referencesList when the original is in index.
 */
using System;
using System.Linq;
using System.Text;

using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation
{
    /// <summary>
    /// Represents a static string.
    /// </summary>
    public sealed class StaticStringElement : Prism.Runtime.UAS.AbstractLanguage.Element, IStaticStringElement
    {
        /// <summary>
        /// True by default and controls whether StringValue quotes and escapes Value; it can be
        /// reached directly and through UseQuat.
        /// </summary>
        public bool useQuote;
        string val;

        internal StaticStringElement(string val, string name)
        {
            this.val = val;
            this.Type = "StaticStringElement";
            this.Name = name;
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
            // StringBuilder treats a null Value as empty, so a null string renders as N'' when
            // quoted and as an empty string otherwise.
            StringBuilder str = new System.Text.StringBuilder(Value);

            if (this.useQuote)
            {
                // Each single quote is doubled so it stays inside the literal, and the N prefix
                // makes it an nvarchar literal. Example: O'Brien becomes N'O''Brien'.
                str.Replace("'", "''");

                return "N'" + str.ToString() + "'";
            }
            else
            {
                // Unquoted text is written as it stands, with no escaping.
                return str.ToString();
            }
        }

        public override object Clone()
        {
            // The constructor resets useQuote to true, so it is copied explicitly below; without
            // that step, a copy of an unquoted element would render quoted.
            StaticStringElement element = new StaticStringElement(val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;

                if (this.Parameters[i].Value != null)
                {
                    parameter.Value = (Runtime.UAS.AbstractLanguage.IElement)this.Parameters[i].Value.Clone();
                }

                element.Parameters.Add(parameter);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;
                element.Tags.Add(tag);
            }

            element.useQuote = this.useQuote;
            element.Name = this.Name;
            element.Expression = this.Expression;
            element.Type = this.Type;
            element.NumberOfParameters = this.NumberOfParameters;
            element.NumberOfTags = this.NumberOfTags;
            element.TypesExplorer = this.TypesExplorer;

            return element;
        }

        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            StaticStringElement element = new StaticStringElement(val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;

                if (this.Parameters[i].Value != null)
                {
                    parameter.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);
                }

                element.Parameters.Add(parameter);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;
                element.Tags.Add(tag);
            }

            // Restores the source's quoting flag, which the constructor set back to true.
            element.useQuote = this.useQuote;
            element.Name = this.Name;
            element.Expression = this.Expression;
            element.Type = this.Type;
            element.NumberOfParameters = this.NumberOfParameters;
            element.NumberOfTags = this.NumberOfTags;
            element.TypesExplorer = this.TypesExplorer;

            if (index.Contains(this))
            {
                referencesList.Add(element);
            }
           
            return element;
        }
    }
}
