/*
 * Models a named computed column in a generated SQL statement. It renders either as its bare name
 * or, when UseDeclaration is set, as the parenthesised expression followed by AS and the name. For
 * a Value rendering 'a + b' and a Name of 'Total', StringValue gives 'Total' or '(a + b) AS
 * Total'. Each copy method takes a blank instance from the shared MySQLElementFactory and fills in
 * its fields. DeclarationColumn shares the same Value object, Clone deep-copies Value through
 * ICloneable, and ReferencesClone copies it through the expression's own ReferencesClone.
 */
using System;
using System.Collections;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL.Translation
{
    public sealed class CalculatedColumn : Element, ICalculatedColumn
    {
        private IElement val;
        private bool useDeclaration = false;

        internal CalculatedColumn(IElement val, string name)
        {
            this.val = val;
            this.Type = "Column";
            this.Name = name;
        }

        public bool UseDeclaration
        {
            get { return useDeclaration; }
            set { useDeclaration = value; }
        }

        public IElement Value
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
            return UseDeclaration ? DecalrationValue() : Name;
        }

        public string DecalrationValue()
        {
            return "(" + Value.StringValue() + ") AS " + Name;
        }

        /// <summary>
        /// Returns a declaring copy while the original keeps its own UseDeclaration setting; Tag
        /// and UniqueName are carried over here but not by the two clone methods.
        /// </summary>
        public ICalculatedColumn DeclarationColumn()
        {
            MySQLElementFactory factory = MySQLElementFactory.getSqlServerElementFactory();
            CalculatedColumn retElement = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
            retElement.Type = Type;
            retElement.Name = Name;
            retElement.Value = Value;
            retElement.Tag = Tag;
            retElement.UniqueName = UniqueName;
            retElement.Ordinal = Ordinal;
            retElement.UseDeclaration = true;

            return retElement;
        }

        public override object Clone()
        {
            MySQLElementFactory factory = MySQLElementFactory.getSqlServerElementFactory();
            CalculatedColumn retElement = (CalculatedColumn)factory.CreateElement("CalculatedColumn");

            retElement.Type = this.Type;
            retElement.Name = this.Name;
            // Value must implement ICloneable, otherwise this cast throws InvalidCastException.
            retElement.Value = (IElement)((ICloneable)this.Value).Clone();
            retElement.Ordinal = this.Ordinal;
            retElement.TypesExplorer = this.TypesExplorer;
            retElement.UseDeclaration = this.UseDeclaration;

            return retElement;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            MySQLElementFactory factory = MySQLElementFactory.getSqlServerElementFactory();
            CalculatedColumn retElement = (CalculatedColumn)factory.CreateElement("CalculatedColumn");

            retElement.Type = this.Type;
            retElement.Name = this.Name;
            retElement.Value = this.Value.ReferencesClone(referencesList, index);
            retElement.Ordinal = this.Ordinal;
            retElement.TypesExplorer = this.TypesExplorer;
            retElement.UseDeclaration = this.UseDeclaration;

            // The copy is recorded only when the original is a key in index, which lets the caller
            // collect the new counterparts of the elements it tracks.
            if (index.Contains(this))
                referencesList.Add(retElement);

            return retElement;
        }
    }
}
