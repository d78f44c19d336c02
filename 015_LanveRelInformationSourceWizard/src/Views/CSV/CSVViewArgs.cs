/*
 * Bundles a database and a metadata definition into one object with plain get/set properties, so
 * both can be passed around together.
 */
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;

namespace LanveRel.InformationSourceWizard.Views.CSV
{
    public class CSVViewArgs
    {
        #region Fields (2) 

        private IDatabase db;
        private MetaDataDefinition mdd;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Assigns nothing, so DB and MDD keep their defaults until a caller sets them.
        /// </summary>
        public CSVViewArgs()
        {
        }

        #endregion Constructors 

        #region Properties (2) 

        /// <summary>
        /// No checks are made on assignment.
        /// </summary>
        public IDatabase DB
        {
            get { return db; }
            set { db = value; }
        }

        public MetaDataDefinition MDD
        {
            get { return mdd; }
            set { mdd = value; }
        }

        #endregion Properties 
    }
}
