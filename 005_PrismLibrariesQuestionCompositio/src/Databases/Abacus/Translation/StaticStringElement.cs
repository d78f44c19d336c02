/*
 * Holds a string constant and renders it as an SQL literal. By default the text is wrapped in
 * single quotes with each embedded quote doubled; with quoting off, it is written as is. Clone and
 * ReferencesClone copy the value, the quoting flag, the parameters, the tags and the metadata.
 * ReferencesClone also adds the copy to referencesList when the original is a key in index.
 */
using System;
using System.Collections;
using System.Text;
using System.ServiceModel;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Abacus.Translation
{
    public sealed class StaticStringElement : Element, IStaticStringElement
    {
        /// <summary>
        /// Public field also exposed through UseQuat. Both change the same flag, which the
        /// constructor sets to true.
        /// </summary>
        public bool useQuote;
        private string val;
        public string Value { get { return val; } set { val = value ; } }

        public bool UseQuat { get { return useQuote; } set { useQuote = value; } }

        internal StaticStringElement(string val, string name)
        {
            this.val = val;
            Type = "StaticStringElement";
            Name = name;
            useQuote = true ;
        }

        public override string StringValue()
        {
            // A null Value gives an empty builder, so the result is '' when quoting and an empty
            // string otherwise.
            StringBuilder sb = new StringBuilder(Value);

            if (useQuote)
            {
                // Doubling keeps the literal closed: the text it's becomes 'it''s'.
                sb.Replace("'", "''");
                return "'" + sb.ToString() + "'";
            }
            else return sb.ToString();
        }

        public override object Clone()
        {
            StaticStringElement element = new StaticStringElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter param = new Parameter(Parameters[i].Name, Parameters[i].Type);
                param.Optional = Parameters[i].Optional;
                param.Structure = Parameters[i].Structure;
                // A parameter with a value gets its own copy, which requires that value to
                // implement ICloneable.
                if (Parameters[i].Value != null) param.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();
                element.Parameters.Add(param);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tag = new Tag(Tags[i].Name);
                tag.Value = Tags[i].Value;
                element.Tags.Add(tag);
            }

            // The constructor resets useQuote to true, so the source's flag must be copied back or
            // an unquoted element would come back quoted.
            element.useQuote = useQuote;
            element.Name = Name;
            element.Expression = Expression;
            element.Type = Type;
            element.NumberOfParameters = NumberOfParameters;
            element.NumberOfTags = NumberOfTags;
            element.TypesExplorer = TypesExplorer;
            return element;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticStringElement element = new StaticStringElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter param = new Parameter(Parameters[i].Name, Parameters[i].Type);
                param.Optional = Parameters[i].Optional;
                param.Structure = Parameters[i].Structure;
                // Values go through ReferencesClone, so nested elements marked in index are
                // registered too.
                if (Parameters[i].Value != null) param.Value = (IElement)Parameters[i].Value.ReferencesClone(referencesList, index);
                element.Parameters.Add(param);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tag = new Tag(Tags[i].Name);
                tag.Value = Tags[i].Value;
                element.Tags.Add(tag);
            }

            element.useQuote = useQuote;
            element.Name = Name;
            element.Expression = Expression;
            element.Type = Type;
            element.NumberOfParameters = NumberOfParameters;
            element.NumberOfTags = NumberOfTags;
            element.TypesExplorer = TypesExplorer;
            // Registers the copy when this original is a key in index, as the other elements do.
            if (index.Contains(this))
                referencesList.Add(element);
            return element;
        }

    }
}
