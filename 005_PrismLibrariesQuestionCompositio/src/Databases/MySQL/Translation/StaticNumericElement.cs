/*
 * Holds a numeric literal of any object type and renders it through the shared FormatStaticNumber
 * helper. Clone and ReferencesClone both build a new element with the same value and name and copy
 * its parameters, tags and bookkeeping fields. They differ only in how parameter values are copied
 * and in ReferencesClone registering the clone in referencesList when this element is a key of
 * index.
 */
using System;
using System.Collections;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL.Translation
{
    public sealed class StaticNumericElement : Element, IStaticNumericElement
    {
        private object val;

        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            Type = "StaticNumericElement";
            Name = name;
        }

        /// <summary>
        /// Untyped; StringValue passes it unchanged to the helper, so any conversion or null
        /// handling happens there.
        /// </summary>
        public object Value
        {
            get { return val; }
            set { val = value; }
        }

        public override string StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(Value);
        }


        /// <summary>
        /// Deep cloning
        /// </summary>
        public override object Clone()
        {
            StaticNumericElement clone = new StaticNumericElement(val, Name);

            // Each Parameter is rebuilt from its Name, Type, Optional and Structure; a non-null
            // value is cloned through ICloneable, so it must implement that interface.
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter tmpPar = new Parameter(Parameters[i].Name, Parameters[i].Type);
                tmpPar.Optional = Parameters[i].Optional;
                tmpPar.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                {
                    tmpPar.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();
                }
                clone.Parameters.Add(tmpPar);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                // Tags are rebuilt from Name and Value; the Value object is assigned, not cloned.
                Tag tmpTag = new Tag(Tags[i].Name);
                tmpTag.Value = Tags[i].Value;
                clone.Tags.Add(tmpTag);
            }

            // Type is assigned again after the constructor so that a Type other than the
            // constructor's default is kept in the copy.
            clone.Name = Name;
            clone.Expression = Expression;
            clone.Type = Type;
            clone.NumberOfParameters = NumberOfParameters;
            clone.NumberOfTags = NumberOfTags;

            clone.TypesExplorer = TypesExplorer;
            return clone;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticNumericElement clone = new StaticNumericElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter tmpPar = new Parameter(Parameters[i].Name, Parameters[i].Type);
                tmpPar.Optional = Parameters[i].Optional;
                tmpPar.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                {
                    // Parameter values go through ReferencesClone with the same list and index, so
                    // they can register their own clones too.
                    tmpPar.Value = Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                clone.Parameters.Add(tmpPar);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tmpTag = new Tag(Tags[i].Name);
                tmpTag.Value = Tags[i].Value;
                clone.Tags.Add(tmpTag);
            }

            clone.Name = Name;
            clone.Expression = Expression;
            clone.Type = Type;
            clone.NumberOfParameters = NumberOfParameters;
            clone.NumberOfTags = NumberOfTags;

            clone.TypesExplorer = TypesExplorer;
            // Registration happens after any parameter values have registered theirs.
            if (index.Contains(this))
            {
                referencesList.Add(clone);
            }
            return clone;
        }
    }
}
