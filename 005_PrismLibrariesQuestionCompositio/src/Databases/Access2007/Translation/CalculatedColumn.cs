/*
 * Represents a computed output column whose Value is another element, rendered either as a
 * reference or as a declaration. With UseDeclaration false, StringValue gives "[Name]"; with it
 * true, it gives "(expr) AS [Name]", as in a SELECT list. DeclarationColumn, Clone and
 * ReferencesClone all create their copies through Access2007ElementFactory, which starts each copy
 * with a null Value and Name "CalculatedColumn". They then copy the fields across.
 */
using System;
using System.Collections;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;
using ICalculatedColumn = Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn;
using IElement = Prism.Runtime.UAS.AbstractLanguage.IElement;

namespace Prism.Libraries.QuestionComposition.Databases.Access2007.Translation {
    public sealed class CalculatedColumn : Prism.Runtime.UAS.AbstractLanguage.Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn {
        /// <summary>
        /// New columns start in reference form (UseDeclaration false) with Type "Column".
        /// </summary>
        internal CalculatedColumn(Prism.Runtime.UAS.AbstractLanguage.IElement val, string name) {
            this.useDeclaration = false;
            this.val = val;
            this.Type = "Column";
            this.Name = name;
        }

        public bool UseDeclaration {
            get {
                return this.useDeclaration;
            }
            set {
                this.useDeclaration = value;
            }
        }

        public Prism.Runtime.UAS.AbstractLanguage.IElement Value {
            get {
                return this.val;
            }
            set {
                this.val = value;
            }
        }

        /// <summary>
        /// For example, Name "Total" with a Value rendering "a+b" gives "[Total]" by default and
        /// "(a+b) AS [Total]" when UseDeclaration is true. Only the declaration form touches Value,
        /// so it needs a non-null Value.
        /// </summary>
        public override string StringValue() {
            if (UseDeclaration) {
                return DecalrationValue();
            }
            else {
                return "[" + this.Name + "]";
            }
        }

        public string DecalrationValue() {
            return "(" + val.StringValue() + ") AS [" + Name + "]";
        }

        /// <summary>
        /// The copy shares this column's Value instance instead of cloning it. It carries Tag,
        /// UniqueName and Ordinal, and UseDeclaration is forced to true for use in a select list.
        /// </summary>
        public ICalculatedColumn DeclarationColumn() {
            Access2007ElementFactory factory = Access2007ElementFactory.getSqlServerElementFactory();
            CalculatedColumn element = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
            element.Type = this.Type;
            element.Name = this.Name;
            element.Value = Value;
            element.Tag = this.Tag;
            element.UniqueName = this.UniqueName;
            element.Ordinal = Ordinal;
            element.UseDeclaration = true;

            return element;
        }

        /// <summary>
        /// Value is deep-copied through its own Clone, so a null Value throws
        /// NullReferenceException here.
        /// </summary>
        public override object Clone() {
            Access2007ElementFactory factory = Access2007ElementFactory.getSqlServerElementFactory();
            CalculatedColumn clone = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
            clone.Type = this.Type;
            clone.Name = this.Name;
            clone.Value = (IElement)this.Value.Clone();
            clone.Ordinal = Ordinal;
            clone.TypesExplorer = this.TypesExplorer;
            clone.UseDeclaration = this.UseDeclaration;
            return clone;
        }
        /// <summary>
        /// The clone joins referencesList only when index contains this original. Value is
        /// processed first, so any clones it registers are listed before this one.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index) {
            Access2007ElementFactory factory = Access2007ElementFactory.getSqlServerElementFactory();
            CalculatedColumn clone = (CalculatedColumn)factory.CreateElement("CalculatedColumn");
            clone.Type = this.Type;
            clone.Name = this.Name;
            clone.Value = this.Value.ReferencesClone(referencesList, index);
            clone.Ordinal = Ordinal;
            clone.TypesExplorer = this.TypesExplorer;
            clone.UseDeclaration = this.UseDeclaration;
            if (index.Contains(this)) {
                referencesList.Add(clone);
            }
            return clone;
        }

        private Prism.Runtime.UAS.AbstractLanguage.IElement val;

        private bool useDeclaration;
    }
}
