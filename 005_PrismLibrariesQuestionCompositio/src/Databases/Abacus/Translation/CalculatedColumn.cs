/*
 * Represents a computed SQL column that renders either as its bare name or as the declaration
 * "(expression) AS name". DeclarationColumn gives a declaring copy for places that must define the
 * column. The two clone methods get a fresh instance from the shared AbacusElementFactory and then
 * copy fields across.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Abacus.Translation
{
    /// <summary>
    /// Definition for Types.CalculatedColumn
    /// </summary>
    public sealed class CalculatedColumn : Element, ICalculatedColumn
    {
        private IElement val;
        private bool useDeclaration;

        internal CalculatedColumn(IElement val, string name)
        {
            // A new column renders as its name until UseDeclaration is set.
            useDeclaration = false;
            this.val = val;
            this.Type = "Column";
            this.Name = name;
        }

        public bool UseDeclaration
        {
            get
            {
                return useDeclaration;
            }
            set
            {
                this.useDeclaration = value;
            }
        }

        public IElement Value
        {
            get
            {
                return this.val;
            }
            set
            {
                this.val = value;
            }
        }

      
        /// <summary>
        /// Returns the declaration when it is used, otherwise the column name
        /// </summary>
        public override string StringValue()
        {
            // With Name "total" and a Value rendering "a + b", this returns "(a + b) AS total"
            // when UseDeclaration is true, and "total" otherwise.
            if (UseDeclaration)
                return DecalrationValue();
            return this.Name;
        }

        public string DecalrationValue()
        {
            // Value must be non-null here, because its StringValue is called.
            return "(" + this.Value.StringValue() + ") AS " + this.Name ;
        }


        /// <summary>
        /// Returns a new column that shares this column's Value object instead of a copy. Tag and
        /// UniqueName are carried over, and UseDeclaration is forced on while this column keeps its
        /// own setting.
        /// </summary>
        public ICalculatedColumn DeclarationColumn()
        {        
                AbacusElementFactory elementFactory = AbacusElementFactory.getMonetElementFactory();
                CalculatedColumn clone = (CalculatedColumn)elementFactory.CreateElement("CalculatedColumn");

                clone.Type = this.Type;
                clone.Name = this.Name;
                clone.Value = this.Value;
              
                clone.Tag = this.Tag;
                clone.UniqueName = this.UniqueName;
                clone.Ordinal = this.Ordinal;
                clone.UseDeclaration = true;
                return clone;
      
        }

        /// <summary>
        /// Returns a complete copy of this element
        /// </summary>
        /// <returns>a complete copy of this object</returns>
        public override object Clone()
        {
            AbacusElementFactory elementFactory = AbacusElementFactory.getMonetElementFactory();
            CalculatedColumn clone = (CalculatedColumn)elementFactory.CreateElement("CalculatedColumn");
            clone.Type = this.Type;
            clone.Name = this.Name;
            // Value is deep-copied, so edits to the clone's expression leave this column
            // untouched. Tag and UniqueName are not copied here.
            clone.Value = (IElement)this.Value.Clone();
            clone.Ordinal = this.Ordinal;
            clone.TypesExplorer = this.TypesExplorer;
            clone.UseDeclaration = this.UseDeclaration;
            return clone;
        }

        /// <summary>
        /// Returns a complete copy of this element , keeping all references the same
        /// </summary>
        /// <param name="referencesList">The references list.</param>
        /// <param name="index">The index.</param>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            AbacusElementFactory elementFactory = AbacusElementFactory.getMonetElementFactory();
            CalculatedColumn clone = (CalculatedColumn)elementFactory.CreateElement("CalculatedColumn");
            clone.Type = this.Type;
            clone.Name = this.Name;
            // The expression is cloned first, with the same list and index, so references inside
            // it are appended to referencesList before this column.
            clone.Value = this.Value.ReferencesClone(referencesList, index);
            clone.Ordinal = this.Ordinal;
            clone.TypesExplorer = this.TypesExplorer;
            clone.UseDeclaration = this.UseDeclaration;
            // The index is checked for the original, not the clone; a match appends the clone to
            // referencesList.
            if (index.Contains(this))
            {
                referencesList.Add(clone);
            }
            return clone;
        }


    }
}
