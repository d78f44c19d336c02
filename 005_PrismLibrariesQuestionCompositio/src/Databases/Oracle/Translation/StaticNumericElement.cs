/*
 * Wraps a numeric constant as an element of the abstract SQL tree; the value can be any object and
 * is written out through its own ToString. Elements are built through the internal constructor,
 * which fixes the type name StaticNumericElement. Clone copies parameters by cloning each value.
 * ReferencesClone rebuilds the subtree and reports the copy of any element listed in the index.
 */
using System;
using System.Linq;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.Oracle.Translation
{
    public sealed class StaticNumericElement : Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.IStaticNumericElement, ICloneable
    {

        #region Atributos

        /// <summary>
        /// O valor do elemento estático.
        /// </summary>
        private object val;

        #endregion


        #region Construtores
        internal StaticNumericElement(object val, string name)
        {
            this.val = val;

            Type = "StaticNumericElement";
            Name = name;
        }

        #endregion

        #region Propriedades
        public object Value
        {
            get { return val; }
            set { val = value; }
        }

        #endregion

        #region Methods Override

        /// <summary>
        /// No quoting or formatting is added, so a Value of 20 renders as 20.
        /// </summary>
        public override string StringValue() { return Value.ToString(); }


        public override object Clone()
        {
            // The constructor sets only the value, name and type; parameters and tags are added
            // below. Each parameter value must implement ICloneable, or the cast throws
            // InvalidCastException.
            StaticNumericElement newElement = new StaticNumericElement(val, Name);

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
            // Name and Type are set again after the constructor, and the remaining element
            // settings are copied as they stand.
            newElement.Name = Name;
            newElement.Expression = Expression;
            newElement.Type = Type;
            newElement.NumberOfParameters = NumberOfParameters;
            newElement.NumberOfTags = NumberOfTags;
            newElement.TypesExplorer = TypesExplorer;

            return newElement;
        }
        
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticNumericElement newElement = new StaticNumericElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter newParam = new Parameter(Parameters[i].Name, Parameters[i].Type);
                newParam.Optional = Parameters[i].Optional;
                newParam.Structure = Parameters[i].Structure;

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
            newElement.Name = Name;
            newElement.Expression = Expression;
            newElement.Type = Type;
            newElement.NumberOfParameters = NumberOfParameters;
            newElement.NumberOfTags = NumberOfTags;
            newElement.TypesExplorer = TypesExplorer;

            // Hashtable.Contains tests keys, so the copy is appended only when this original
            // element is a key in index.
            if (index.Contains(this))
                referencesList.Add(newElement);

            return newElement;
        }

        #endregion

    }
}
