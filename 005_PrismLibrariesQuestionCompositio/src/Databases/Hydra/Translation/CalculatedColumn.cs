/*
 * Represents a select-list column computed from another element, written either as a bracketed
 * reference to its name or as a full declaration "value AS name", with UseDeclaration choosing the
 * form at render time. The three copy methods each get a fresh instance from the shared
 * HydraElementFactory and then overwrite its fields. They differ in whether Value is shared or
 * copied and in which base fields they carry over.
 */
using System;
using System.Collections;
using System.Linq;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra.Translation
{
    public sealed class CalculatedColumn : Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn, IElement, ISerialize, Prism.Runtime.Common.Graphs.INode, ICloneable
    {
        /// <summary>
        /// Starts false, so a new column renders as a reference until a declaration copy is asked
        /// for.
        /// </summary>
        bool useDeclaration;
        private IElement val;

        internal CalculatedColumn(IElement val, string name)
        {
            this.useDeclaration = false;
            this.val = val;
            this.Type = "Column";
            this.Name = name;
        }

        public bool UseDeclaration
        {
            get
            {
                return this.useDeclaration;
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
                return val;
            }
            set
            {
                val = value;
            }
        }

        /// <summary>
        /// Example: Name "Total" renders as "[Total]" when UseDeclaration is off.
        /// </summary>
        public override string StringValue()
        {
            if (UseDeclaration)
            {
                return DecalrationValue();
            }

            return "[" + Name + "]";
        }

        /// <summary>
        /// Example: a Value rendering "a + b" with Name "Total" gives "a + b AS Total". Value must
        /// be set first, since the factory creates this column with a null Value.
        /// </summary>
        public string DecalrationValue()
        {
            return Value.StringValue() + " AS " + Name;
        }

        /// <summary>
        /// The copy shares this column's Value object rather than cloning it, carries over Tag,
        /// UniqueName and Ordinal, and always has UseDeclaration on, whatever this column's own
        /// setting.
        /// </summary>
        public ICalculatedColumn DeclarationColumn()
        {
            HydraElementFactory serverElementFactory = HydraElementFactory.getHydraElementFactory();
            CalculatedColumn column = (CalculatedColumn)serverElementFactory.CreateElement("CalculatedColumn");
            column.Type = base.Type;
            column.Name = base.Name;
            column.Value = this.Value;
            column.Tag = base.Tag;
            column.UniqueName = base.UniqueName;
            column.Ordinal = base.Ordinal;
            column.UseDeclaration = true;
            return column;
        }

        /// <summary>
        /// Deep copy: Value is cloned through ICloneable, so it must implement that interface.
        /// TypesExplorer and UseDeclaration are carried over; Tag and UniqueName are not.
        /// </summary>
        public override object Clone()
        {
            HydraElementFactory serverElementFactory = HydraElementFactory.getHydraElementFactory();
            CalculatedColumn column = (CalculatedColumn)serverElementFactory.CreateElement("CalculatedColumn");
            column.Type = base.Type;
            column.Name = base.Name;
            column.Value = (IElement)((ICloneable)this.Value).Clone();
            column.Ordinal = base.Ordinal;
            column.TypesExplorer = base.TypesExplorer;
            column.UseDeclaration = this.UseDeclaration;
            return column;
        }

        /// <summary>
        /// Value is copied through its own ReferencesClone with the same list and index. The new
        /// column is appended to referencesList only when index holds this instance, and only after
        /// Value's copies have had their chance to be appended.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            HydraElementFactory serverElementFactory = HydraElementFactory.getHydraElementFactory();
            CalculatedColumn column = (CalculatedColumn)serverElementFactory.CreateElement("CalculatedColumn");
            column.Type = base.Type;
            column.Name = base.Name;
            column.Value = (IElement)this.Value.ReferencesClone(referencesList, index);
            column.Ordinal = base.Ordinal;
            column.TypesExplorer = base.TypesExplorer;
            column.UseDeclaration = this.UseDeclaration;

            if (index.Contains(this))
            {
                referencesList.Add(column);
            }

            return column;
        }
    }
}
