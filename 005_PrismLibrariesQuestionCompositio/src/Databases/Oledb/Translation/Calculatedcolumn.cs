/*
 * SQL column whose value is a computed expression element. It renders either as a bracketed
 * reference to its name or as a declaration that gives the expression an alias, depending on
 * UseDeclaration. New instances are obtained from the OLE DB element factory and then filled in,
 * both for declaration copies and for clones.
 */
using System;
using System.Collections;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Oledb.Translation
{
    public sealed class CalculatedColumn : Element, ICalculatedColumn
    {
        #region Fileds

        private IElement val;
        private Boolean useDeclaration;

        #endregion

        #region Properties

        public bool UseDeclaration
        {
            get { return useDeclaration; }
            set { useDeclaration = value; }
        }

        public IElement Value
        {
            get { return val; }
            set { val = value; }
        }
        #endregion

        /// <summary>
        /// Starts in reference mode. The value may be null, as it is when the factory creates a
        /// blank column.
        /// </summary>
        internal CalculatedColumn(IElement val, String name)
            : base()
        {
            useDeclaration = false;
            this.val = val;
            base.Type = "Column";
            base.Name = name;
        }

        /// <summary>
        /// With Name "Total" this gives "[Total]" in reference mode. In declaration mode it
        /// delegates to DecalrationValue.
        /// </summary>
        public override string StringValue()
        {
            if (UseDeclaration)
            {
                return DecalrationValue();
            }
            return "[" + base.Name + "]";
        }

        /// <summary>
        /// With Value rendering "a+b" and Name "Total" this yields "(a+b) AS [Total]". A null Value
        /// throws here.
        /// </summary>
        public string DecalrationValue()
        {
            return "(" + Value.StringValue() + ") AS [" + base.Name + "]";
        }

        /// <summary>
        /// Returns a declaration-mode copy of this column. It shares the same Value instance rather
        /// than cloning it, and it copies Tag and UniqueName.
        /// </summary>
        public ICalculatedColumn DeclarationColumn()
        {
            OledbElementFactory sqlServerElementFactory = OledbElementFactory.getSqlServerElementFactory();
            CalculatedColumn calculatedColumn = (CalculatedColumn)sqlServerElementFactory.CreateElement("CalculatedColumn");

            calculatedColumn.Type = base.Type;
            calculatedColumn.Name = base.Name;
            calculatedColumn.Value = Value;
            calculatedColumn.Tag = base.Tag;
            calculatedColumn.UniqueName = base.UniqueName;
            calculatedColumn.Ordinal = base.Ordinal;
            calculatedColumn.UseDeclaration = true;

            return calculatedColumn;
        }

        #region ICloneable Members

        /// <summary>
        /// Deep copy: Value must implement ICloneable or the cast throws. Tag and UniqueName are
        /// not copied here, unlike in DeclarationColumn.
        /// </summary>
        public override object Clone()
        {
            OledbElementFactory sqlServerElementFactory = OledbElementFactory.getSqlServerElementFactory();
            CalculatedColumn calculatedColumn = (CalculatedColumn)sqlServerElementFactory.CreateElement("CalculatedColumn");

            calculatedColumn.Type = this.Type;
            calculatedColumn.Name = this.Name;
            calculatedColumn.Value = (IElement)((ICloneable)this.Value).Clone();
            calculatedColumn.Ordinal = base.Ordinal;
            calculatedColumn.TypesExplorer = this.TypesExplorer;
            calculatedColumn.UseDeclaration = this.UseDeclaration;

            return calculatedColumn;
        }

        /// <summary>
        /// Clones the value through ReferencesClone. The new column is added to referencesList only
        /// when this instance is a key in index, so callers can collect the copies of the elements
        /// they marked.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            OledbElementFactory sqlServerElementFactory = OledbElementFactory.getSqlServerElementFactory();
            CalculatedColumn calculatedColumn = (CalculatedColumn)sqlServerElementFactory.CreateElement("CalculatedColumn");

            calculatedColumn.Type = this.Type;
            calculatedColumn.Name = this.Name;
            calculatedColumn.Value = this.Value.ReferencesClone(referencesList, index);
            calculatedColumn.Ordinal = base.Ordinal;
            calculatedColumn.TypesExplorer = this.TypesExplorer;
            calculatedColumn.UseDeclaration = this.UseDeclaration;            
            
            if (index.Contains(this))
            {
                referencesList.Add(calculatedColumn);
            }
            return calculatedColumn;
        }
        #endregion
    }
}
