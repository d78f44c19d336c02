/*
 * Holds a numeric constant as an untyped object and renders it through Helpers.FormatStaticNumber.
 * Clone and ReferencesClone build a new element with the same value object and name. Each then
 * copies every Parameter, making a separate copy of its Value, copies every Tag by name and value,
 * and finally copies the remaining metadata. ReferencesClone also adds the copy to referencesList
 * when the original is a key in index.
 */
using System;
using System.Collections;
using System.ServiceModel;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;


namespace Prism.Libraries.QuestionComposition.Databases.Abacus.Translation
{
    public sealed class StaticNumericElement : Element, IStaticNumericElement
    {

        private object val;
        /// <summary>
        /// Any object is accepted; turning it into text is left to FormatStaticNumber.
        /// </summary>
        public object Value { get { return val; } set { val = value;  } }
     

        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            Type = "StaticNumericElement";
            Name = name;
        }

        public override string StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(Value);
        }

        public override object Clone()
        {
            // The value is passed as the same reference, so a mutable value object is shared by
            // both elements.
            StaticNumericElement element = new StaticNumericElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter param = new Parameter(Parameters[i].Name, Parameters[i].Type);
                param.Optional = Parameters[i].Optional;
                param.Structure = Parameters[i].Structure;
                // A parameter without a value keeps a null Value. One with a value gets its own
                // copy, which requires that value to implement ICloneable.
                if (Parameters[i].Value != null) param.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();
                element.Parameters.Add(param);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tag = new Tag(Tags[i].Name);
                tag.Value=Tags[i].Value;
                element.Tags.Add(tag);
            }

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

            StaticNumericElement element = new StaticNumericElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter param = new Parameter(Parameters[i].Name, Parameters[i].Type);
                param.Optional = Parameters[i].Optional;
                param.Structure = Parameters[i].Structure;
                // Values go through ReferencesClone, so nested elements marked in index are
                // registered as well.
                if (Parameters[i].Value != null) param.Value = (IElement)Parameters[i].Value.ReferencesClone(referencesList, index);
                element.Parameters.Add(param);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tag = new Tag(Tags[i].Name);
                tag.Value = Tags[i].Value;
                element.Tags.Add(tag);
            }

            element.Name = Name;
            element.Expression = Expression;
            element.Type = Type;
            element.NumberOfParameters = NumberOfParameters;
            element.NumberOfTags = NumberOfTags;
            element.TypesExplorer = TypesExplorer;
            
            
            // Registers the copy when this original is a key in index.
            if (index.Contains(this))
                referencesList.Add(element);
            return element;
        }
    }
}
