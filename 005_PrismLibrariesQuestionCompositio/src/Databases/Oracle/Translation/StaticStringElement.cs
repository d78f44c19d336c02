/*
 * Wraps a string constant for the abstract SQL tree and writes it either as an Oracle national
 * string literal or as raw text. The useQuote flag, also exposed as UseQuat, starts true and
 * selects the form used in StringValue. Clone and ReferencesClone rebuild the element with its
 * parameters, tags and flag, and ReferencesClone also records the copy when the original is in the
 * index.
 */
using System;
using System.Linq;
using System.Text;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.Oracle.Translation
{
    public sealed class StaticStringElement : Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.IStaticStringElement, ICloneable
    {

        #region Atributos
        /// <summary>
        /// O valor do elemento estático.
        /// </summary>
        private string val;

        /// <summary>
        /// Public, and also reachable through UseQuat; both read and write the same flag.
        /// </summary>
        public bool useQuote;

        #endregion


        #region Construtores
        internal StaticStringElement(string val, string name)
        {
            this.val = val;

            Type = "StaticStringElement";
            Name = name;
            // New elements are quoted by default. The flag is switched off for raw text, as
            // OracleScriptGenerator does for column sizes.
            useQuote = true;

        }

        #endregion

        #region Propriedades

        public string Value
        {
            get { return val; }
            set { val = value; }
        }

        public bool UseQuat {
            get { return useQuote; }
            set { useQuote = value; }
        }

        #endregion

        #region Methods Override
        public override string StringValue()
        {

            // A null Value gives an empty builder, which renders as N'' or as an empty string.
            StringBuilder str = new StringBuilder( Value );

            if (useQuote)
            {
                // Each single quote is doubled before the N prefix is added, so it's becomes
                // N'it''s'.
                str.Replace("'", "''");
                return "N'" + str.ToString() + "'";
            }
            else
            {
                // Unquoted text is written exactly as stored, with no escaping.
                return str.ToString();
            }
        }


        public override object Clone()
        {
            // The constructor resets useQuote to true, so the flag is copied back below. Each
            // parameter value must implement ICloneable for the cast to succeed.
            StaticStringElement newElement = new StaticStringElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter newParam = new Parameter(Parameters[i].Name, Parameters[i].Type);
                newParam.Optional = Parameters[i].Optional;
                newParam.Structure = Parameters[i].Structure;

                if (Parameters[i].Value != null)
                    newParam.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();

                newElement.Parameters.Add(newParam);
            }

            for (int i = 0; i < Tags.Count; i++)
            {
                Tag newTag = new Tag(Tags[i].Name);
                newTag.Value = Tags[i].Value;
                newElement.Tags.Add(newTag);
            }

            newElement.useQuote = useQuote;
            newElement.Name = Name;
            newElement.Expression = Expression;
            newElement.Type = Type;
            newElement.NumberOfParameters = NumberOfParameters;
            newElement.NumberOfTags = NumberOfTags;
            newElement.TypesExplorer = TypesExplorer;

            return newElement;
        }

        /// <summary>
        /// When a Element.Clone() method is invoked this method is called to clone
        /// the references of this element, because after the clonning some element's
        /// references are severed this method will fix it.
        /// </summary>
        /// <param name="referencesList">A list of references correlated by the
        /// index hashtable</param>
        /// <param name="index">An hashtable containing all the elements that need
        /// to keep their connection</param>
        /// <returns>A clone of this object with some references if needed</returns>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticStringElement newElement = new StaticStringElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter newParam = new Parameter(Parameters[i].Name, Parameters[i].Type);
                newParam.Optional = Parameters[i].Optional;
                newParam.Structure = Parameters[i].Structure;

                // Nested values are rebuilt with the same list and index, keeping one set of
                // bookkeeping objects for the whole subtree.
                if (Parameters[i].Value != null)
                    newParam.Value = Parameters[i].Value.ReferencesClone(referencesList, index);

                newElement.Parameters.Add(newParam);
            }

            for (int i = 0; i < Tags.Count; i++)
            {
                Tag newTag = new Tag(Tags[i].Name);
                newTag.Value = Tags[i].Value;
                newElement.Tags.Add(newTag);
            }

            newElement.useQuote = useQuote;
            newElement.Name = Name;
            newElement.Expression = Expression;
            newElement.Type = Type;
            newElement.NumberOfParameters = NumberOfParameters;
            newElement.NumberOfTags = NumberOfTags;
            newElement.TypesExplorer = TypesExplorer;

            // The copy is recorded only when this original element is a key in index, since
            // Hashtable.Contains tests keys.
            if (index.Contains(this))
                referencesList.Add(newElement);

            return newElement;
        }

        #endregion

    }
}
