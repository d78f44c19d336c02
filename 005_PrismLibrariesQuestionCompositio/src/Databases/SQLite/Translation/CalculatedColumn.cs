/*
 * Represents a named column in a generated SQLite SELECT, backed by an expression element. The
 * column renders either as a bracketed name or, in declaration mode, as "(expression) AS [name]".
 * DeclarationColumn creates the declaration-mode copy. Clone and ReferencesClone build new columns
 * through the shared SQLite element factory; Clone copies the expression deeply, while
 * ReferencesClone also records clones that the caller tracks.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

using Prism.Runtime.UAS.AbstractLanguage;


namespace Prism.Libraries.QuestionComposition.Databases.SQLite.Translation
{
    public sealed class CalculatedColumn : Element, Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn
    {
        /// <summary>
        /// Selects the rendering in StringValue: false gives the name reference, and true gives the
        /// full declaration.
        /// </summary>
        private bool useDeclaration;
        private IElement val;

        /// <summary>
        /// The element Type is always "Column". The factory's "calculatedcolumn" case creates
        /// columns with a null value and then assigns the real value later.
        /// </summary>
        internal CalculatedColumn(IElement val, String name)
        {
            this.useDeclaration = false;
            this.val = val;
            base.Type = "Column";
            base.Name = name;
        }

        public bool UseDeclaration
        {
            get
            {
                return useDeclaration;
            }
            set
            {
                useDeclaration = value;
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
        /// For a column named Total whose Value renders as "a+b", this returns "[Total]", or "(a+b)
        /// AS [Total]" when UseDeclaration is true.
        /// </summary>
        public override String StringValue()
        {

            if (UseDeclaration)
            {
                return DecalrationValue();
            }
            else
            {
                return '[' + base.Name + ']';
            }

        }

        public String DecalrationValue()
        {
            return '(' + Value.StringValue() + ") AS [" + base.Name + ']';

        }


        /// <summary>
        /// The returned column shares this column's Value object rather than cloning it, so a
        /// change to that expression shows up in both columns. Its UseDeclaration is forced to
        /// true.
        /// </summary>
        public Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn DeclarationColumn()
        {
            SQLiteElementFactory factory = SQLiteElementFactory.getSqliteServerElementFactory();
            CalculatedColumn declarationColumn = (CalculatedColumn)factory.CreateElement(typeof(CalculatedColumn).Name);

            declarationColumn.Type = base.Type;
            declarationColumn.Name = base.Name;
            declarationColumn.Value = this.Value;
            declarationColumn.Tag = base.Tag;
            declarationColumn.UniqueName = base.UniqueName;
            declarationColumn.Ordinal = base.Ordinal;
            declarationColumn.UseDeclaration = true;

            return declarationColumn;
        }

        /// <summary>
        /// The Value must implement ICloneable, because the cast throws otherwise. The Value is
        /// cloned, so the copy renders independently of this column. Tag and UniqueName are not
        /// assigned here.
        /// </summary>
        public override Object Clone()
        {
            SQLiteElementFactory factory = SQLiteElementFactory.getSqliteServerElementFactory();
            CalculatedColumn celColumn = (CalculatedColumn)factory.CreateElement(typeof(CalculatedColumn).Name);

            celColumn.Type = base.Type;
            celColumn.Name = base.Name;
            celColumn.Value = (IElement)((ICloneable)this.Value).Clone();
            celColumn.Ordinal = base.Ordinal;
            celColumn.TypesExplorer = base.TypesExplorer;
            celColumn.UseDeclaration = this.UseDeclaration;

            return (celColumn);
        }

        /// <summary>
        /// Clones the Value through the same referencesList and index. When the index contains this
        /// original column, the clone is added to referencesList so the caller can find it.
        /// </summary>
        public override Prism.Runtime.UAS.AbstractLanguage.IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {

            SQLiteElementFactory factory = SQLiteElementFactory.getSqliteServerElementFactory();
            CalculatedColumn clone = (CalculatedColumn)factory.CreateElement(typeof(CalculatedColumn).Name);

            clone.Type = base.Type;
            clone.Name = base.Name;
            clone.Value = this.Value.ReferencesClone(referencesList, index);
            clone.Ordinal = base.Ordinal;
            clone.TypesExplorer = base.TypesExplorer;
            clone.UseDeclaration = this.UseDeclaration;

            if (index.Contains(this))
            {
                referencesList.Add(clone);
            }

            return (clone);

        }
    }
}
