using System;
using System.Collections;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation
{
    /// <summary>
    /// This class repent a calculated columns for SQLServer db ,ex:
    /// 
    /// new CalculatedColumn(ageValue,"ageColumn")
    /// 
    /// getting
    ///  
    /// "[ageColumn]"
    /// 
    /// or, when UseDeclaration is set,
    /// 
    /// "(ageValue) AS [ageColumn]"
    /// </summary>
    public sealed class CalculatedColumn : Element, ICalculatedColumn, ICloneable
    {

        #region Members

        private IElement val;
        
        private bool useDeclaration = false;

        #endregion Members

        #region Constructors

        /// <summary>
        /// all columns must have a name in an SQL table
        /// </summary>
        internal CalculatedColumn(IElement val, string name)
        {
            this.val = val;
            this.Type = "Column";
            this.Name = name;
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// sets or gets if the StringValue of the column should use the DecalartionValue or general StringValue
        /// </summary>
        public bool UseDeclaration
        {
            get { return useDeclaration; }
            set { useDeclaration = value; }
        }

        /// <summary>
        /// Gets or sets the value the CalculatedColumn holds
        /// </summary>
        public IElement Value
        {
            get { return val; }
            set { val = value; }
        }
     
        /// <summary>
        /// returns the DecalartionValue of the Column if UseDeclaration==true else returns the bracketed name
        /// </summary>
        public override string StringValue()
        {
            if(UseDeclaration)
            {
                return DecalrationValue();
            }

            // The name is put between brackets without escaping, so a name that contains "]"
            // produces broken SQL.
            return "[" + this.Name + "]";
        }

        /// <summary>
        /// returns the StringValue of the column value to be used in the declared table
        /// </summary>
        public string DecalrationValue()
        {
            // Value must be set. With Value rendering "a+b" and Name "x", the result is "(a+b) AS
            // [x]".
            return "(" + this.Value.StringValue() + ")" + " AS [" +this.Name+"]";
        }

        /// <summary>
        /// returns a clone in whith the UseDeclaration is true
        /// </summary>
        public ICalculatedColumn DeclarationColumn()
        {
            SqlServerElementFactory sqlFactory = SqlServerElementFactory.getSqlServerElementFactory();

            CalculatedColumn calcolumn=(CalculatedColumn)sqlFactory.CreateElement("CalculatedColumn");

            calcolumn.Type=this.Type;
            calcolumn.Name = this.Name;
            calcolumn.Value= this.Value;
            calcolumn.Tag = this.Tag;
            calcolumn.UniqueName = this.UniqueName;
            calcolumn.Ordinal = this.Ordinal;
            calcolumn.UseDeclaration = true;

            return calcolumn;
        }

        /// <summary>
        /// Clone a CalculatedColumn to another object
        /// </summary>
        public override object Clone()
        {
            SqlServerElementFactory sqlFactory = SqlServerElementFactory.getSqlServerElementFactory();

            CalculatedColumn calcolumn=(CalculatedColumn)sqlFactory.CreateElement("CalculatedColumn");

            calcolumn.Type=this.Type;
            calcolumn.Name = this.Name;
            calcolumn.Value=(IElement)((ICloneable)Value).Clone();
            calcolumn.Ordinal = this.Ordinal;
            calcolumn.TypesExplorer = this.TypesExplorer;
            calcolumn.UseDeclaration = this.UseDeclaration;

            return calcolumn;

        }

        /// <summary>
        /// references Clone a CalculatedColumn to another object
        /// </summary>
        /// <param name="referencesList">a list to add the cloned object to</param>
        /// <param name="index">the current index of the object cloned</param>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            SqlServerElementFactory sqlFactory = SqlServerElementFactory.getSqlServerElementFactory();

            CalculatedColumn calcolumn=(CalculatedColumn)sqlFactory.CreateElement("CalculatedColumn");

            calcolumn.Type=this.Type;
            calcolumn.Name = this.Name;
            calcolumn.Value=this.Value.ReferencesClone(referencesList,index);
            calcolumn.Ordinal = this.Ordinal;
            calcolumn.TypesExplorer = this.TypesExplorer;
            calcolumn.UseDeclaration = this.UseDeclaration;

            // The clone is added to referencesList only when index has this original as a key.
            if(index.Contains(this))
            {
                referencesList.Add(calcolumn);
            }

            return calcolumn;
        }
        #endregion Methods
    }
}
