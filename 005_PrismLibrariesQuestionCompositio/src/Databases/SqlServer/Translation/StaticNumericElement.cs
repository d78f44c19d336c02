/*
 * Holds a numeric literal as an untyped object and renders it to SQL text through a shared
 * formatting helper. Clone makes a standalone copy, cloning parameter values and rebuilding tags.
 * ReferencesClone does the same through ReferencesClone on the parameter values and records the
 * copy in referencesList when the original is in index.
 */
using System;
using System.Linq;
using System.Globalization;

using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation
{
    /// <summary>
    /// Represents a static number, such as integers.
    /// </summary>
    public sealed class StaticNumericElement : Prism.Runtime.UAS.AbstractLanguage.Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement
    {
        /// <summary>
        /// Kept as object so any numeric type, or text, can be stored; Value gets and sets it with
        /// no conversion.
        /// </summary>
        object val;

        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            this.Type = "StaticNumericElement";
            this.Name = name;
        }

        public object Value
        {
            get { return val; }
            set { val = value; }
        }

        /// <summary>
        /// Writes the number with en-GB formatting so the decimal separator is always "." whatever
        /// the thread culture is. Parsing uses the invariant culture, so a value such as 1.5 is
        /// read with "." as the decimal separator. Text that parses as neither
        /// number is written as it stands.
        /// </summary>
        public override string StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(Value);
        }

        public override object Clone()
        {
            // val is handed to the copy as the same object; it is not converted or parsed.
            StaticNumericElement element = new StaticNumericElement(val, this.Name);

            // Parameters are rebuilt one by one with name, type, Optional and Structure. Only a
            // non-null Value is cloned, so a null value stays null.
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
                // Each tag becomes a new Tag with the same name and Value.
                Tag tag = new Tag(this.Tags[i].Name);
                tag.Value = this.Tags[i].Value;
                element.Tags.Add(tag);
            }

            // Name, Expression, Type, TypesExplorer and both counts are set from the original
            // after the lists are filled.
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
            StaticNumericElement element = new StaticNumericElement(val, this.Name);

            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter parameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                parameter.Optional = this.Parameters[i].Optional;
                parameter.Structure = this.Parameters[i].Structure;

                if (this.Parameters[i].Value != null)
                {
                    // Parameter values go through ReferencesClone with the same list and index, so
                    // nested nodes are registered in the same way as this one.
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

            element.Name = this.Name;
            element.Expression = this.Expression;
            element.Type = this.Type;
            element.NumberOfParameters = this.NumberOfParameters;
            element.NumberOfTags = this.NumberOfTags;
            element.TypesExplorer = this.TypesExplorer;

            // Only an original present in index adds its copy to referencesList.
            if (index.Contains(this))
            {
                referencesList.Add(element);
            }

            return element;
        }
    }
}
