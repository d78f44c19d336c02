using System;

using Prism.Runtime.Base;
using LanveRel.Repository.Common;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using LanveRel.Repository.Exceptions;


namespace LanveRel.Repository
{
    /// <summary>
    /// Holds the element and attribute names of the repository service configuration section.
    /// </summary>
    public sealed class Repository
    {
        #region PRIVATE STATIC MEMBERS

        /// <summary>
        /// Repository configuration section constants
        /// </summary>
        private const string START_ELEMENT = "RepositoryServiceConfiguration";
        /// <summary>
        /// These names must match the elements and attributes used in the configuration file for
        /// the repository services section.
        /// </summary>
        private const string REPOSITORYSERVICES_ELEMENT = "RepositoryServices";
        private const string REPOSITORYSERVICE_ELEMENT = "RepositoryService";
        private const string REPOSITORYCOUNT_ATTRIBUTE = "RepositoryCount";
        private const string NAME_ATTRIBUTE = "Name";
        private const string TYPE_ATTRIBUTE = "Type";
        private const string ASSEMBLY_ATTRIBUTE = "Assembly";

        #endregion // PRIVATE STATIC MEMBERS

        #region INITIALIZATION
        /// <summary>
        /// This class only holds section names. None of the constants are read anywhere in the code
        /// shown, so renaming them here changes nothing in this class.
        /// </summary>
        public Repository() : base() { }
        #endregion INITIALIZATION
    }//end Repository class
}// end LanveRel.Repository namespace
