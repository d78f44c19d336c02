/*
 * Holds a database handle and a metadata definition for the Excel views, both null until set
 * through the DB and MDD properties, with no checks.
 */
using System.Windows;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using System.Windows.Forms;

namespace LanveRel.InformationSourceWizard.Views.Excel
{
    /// <summary>
    /// SpreadSheetFileArgs contains Excel specific data
    /// </summary>
    public class SpreadSheetFileArgs
    {
        private IDatabase db = null;
        private MetaDataDefinition mdd = null;

        public SpreadSheetFileArgs() { }
        /// <summary>
        /// Getter and setter only pass the field through, so readers get null until a caller
        /// assigns it.
        /// </summary>
        public IDatabase DB { get { return db; } set { db = value; } }
        public MetaDataDefinition MDD { get { return mdd; } set { mdd = value; } }
     
    }
	
	 
}
