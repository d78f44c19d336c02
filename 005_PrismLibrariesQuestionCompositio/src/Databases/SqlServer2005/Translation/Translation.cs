/*
 * Models constant operands of the translation element tree for SQL Server 2005: a numeric constant
 * rendered through a shared number formatter, and a string constant rendered as a Unicode literal.
 * Both sealed classes set their Type tag in the constructor and offer two ways to copy. Clone
 * deep-copies parameter values through ICloneable. ReferencesClone passes a shared list and index
 * through the whole subtree so that copies of indexed elements are collected. Tags are copied by
 * assigning their Value, so a tag's value object is shared between source and copy.
 */
using System;
using System.Linq;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;
using System.Collections;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer2005.Translation
{
    #region StaticNumericElement

    public sealed class StaticNumericElement : Element, IStaticNumericElement
    {
        /// <summary>
        /// Held as object so any numeric CLR value can be stored; StringValue hands it to the
        /// shared formatter as is.
        /// </summary>
        private object val;

        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            Type = "StaticNumericElement";
            Name = name;
        }

        public object Value 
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

        public override string StringValue()
        {
            return Databases.Translation.Helpers.FormatStaticNumber(Value);
        }
        
        public override object Clone()
        {
            // The constructor sets Name and Type, but the later assignments also copy the source's
            // Type, so a source whose Type was changed keeps that Type in the copy.
            StaticNumericElement st = new StaticNumericElement(val, Name);

            for (int i = 0; i < Parameters.Count;i++ )
            {
                Parameter par = new Parameter(Parameters[i].Name, Parameters[i].Type);
                par.Optional = Parameters[i].Optional;
                par.Structure = Parameters[i].Structure;
                if(Parameters[i].Value != null)
                    par.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();
                st.Parameters.Add(par);
            }
            for (int i = 0; i < Tags.Count;i++ )
            {
                Tag tg = new Tag(Tags[i].Name);
                // Only the reference is copied, so a mutable tag value is shared by the original
                // and the clone.
                tg.Value = Tags[i].Value;
                st.Tags.Add(tg);
            }
            st.Name = Name;
            st.Expression = Expression;
            st.Type = Type;
            st.NumberOfParameters = NumberOfParameters;
            st.NumberOfTags = NumberOfTags;
            st.TypesExplorer = TypesExplorer;
            return st;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticNumericElement st = new StaticNumericElement(val, Name);

            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter par = new Parameter(Parameters[i].Name, Parameters[i].Type);
                par.Optional = Parameters[i].Optional;
                par.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                    par.Value = Parameters[i].Value.ReferencesClone(referencesList, index);
                st.Parameters.Add(par);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tg = new Tag(Tags[i].Name);
                tg.Value = Tags[i].Value;
                st.Tags.Add(tg);
            }
            st.Name = Name;
            st.Expression = Expression;
            st.Type = Type;
            st.NumberOfParameters = NumberOfParameters;
            st.NumberOfTags = NumberOfTags;
            st.TypesExplorer = TypesExplorer;
            // Hashtable.Contains tests keys, so the original element must be a key of index.
            // Because this check runs after the parameter loop, a nested copy is added before its
            // parent's: an indexed element with one indexed parameter yields [parameterCopy,
            // elementCopy].
            if (index.Contains(this))
            {
                referencesList.Add(st);
            }

            return st;
        }
    }

    #endregion  
    #region StaticStringElement

    public sealed class StaticStringElement : Element, IStaticStringElement
    {
        private string val;
        /// <summary>
        /// Public and true by default; UseQuat reads and writes this same field.
        /// </summary>
        public bool useQuote;

        internal StaticStringElement(string val, string name)
        {
            this.val = val;
            Type = "StaticStringElement";
            Name = name;
            useQuote = true;
        }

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
        public override string StringValue()
        {
            System.Text.StringBuilder strBld = new System.Text.StringBuilder(Value);
            // With quoting off, the raw text is returned with no escaping, so the value must
            // already be valid SQL text.
            if (useQuote)
            {
                // Doubling embedded quotes keeps the text a single literal: O'Brien becomes
                // N'O''Brien'. The N prefix makes SQL Server read the literal as Unicode.
                strBld.Replace("'", "''");
                return "N'" + strBld.ToString() + "'";
            }
            else
                return strBld.ToString(); 
        }

        public override object Clone()
        {
            StaticStringElement st = new StaticStringElement(val, Name);
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter par = new Parameter(Parameters[i].Name, Parameters[i].Type);
                par.Optional = Parameters[i].Optional;
                par.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                    par.Value = (IElement)((ICloneable)Parameters[i].Value).Clone();
                st.Parameters.Add(par);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tg = new Tag(Tags[i].Name);
                tg.Value = Tags[i].Value;
                st.Tags.Add(tg);
            }
            // The quoting mode is copied so that a clone renders the same SQL text as its source.
            st.useQuote = this.useQuote;
            st.Name = Name;
            st.Expression = Expression;
            st.Type = Type;
            st.NumberOfParameters = NumberOfParameters;
            st.NumberOfTags = NumberOfTags;
            st.TypesExplorer = TypesExplorer;
            return st;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            StaticStringElement st = new StaticStringElement(val, Name);
            for (int i = 0; i < Parameters.Count; i++)
            {
                Parameter par = new Parameter(Parameters[i].Name, Parameters[i].Type);
                par.Optional = Parameters[i].Optional;
                par.Structure = Parameters[i].Structure;
                if (Parameters[i].Value != null)
                    par.Value = Parameters[i].Value.ReferencesClone(referencesList, index);
                st.Parameters.Add(par);
            }
            for (int i = 0; i < Tags.Count; i++)
            {
                Tag tg = new Tag(Tags[i].Name);
                tg.Value = Tags[i].Value;
                st.Tags.Add(tg);
            }
            st.useQuote = this.useQuote;
            st.Name = Name;
            st.Expression = Expression;
            st.Type = Type;
            st.NumberOfParameters = NumberOfParameters;
            st.NumberOfTags = NumberOfTags;
            st.TypesExplorer = TypesExplorer;
            if (index.Contains(this))
            {
                referencesList.Add(st);
            }
            return st;
        }
    }

    #endregion
}
