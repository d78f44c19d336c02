using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using System.Xml;

namespace Prism.Runtime.AES.Tools.Prerequisites
{
    /// <summary>
    /// Base implementation for all Prerequisite Objects, provides considerable
    /// default implementation.
    /// </summary>
    public abstract class PrereqBase : IPrerequisite
    {
        private bool _available = false;
        private string _key = null;
        private PrismEnvironmentType _supportedEnv = PrismEnvironmentType.All;

        /// <summary>
        /// Default Base Prereqbase Constructor
        /// </summary>
        public PrereqBase(string key)
        {
            // A key is required because Prerequisites indexes entries by Key and rejects
            // duplicates.
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
            _key = key;
        }

        /// <summary>
        /// Gets or Sets the Environments in which the Prerequisite will be used.
        /// The default is All Environments
        /// </summary>
        public PrismEnvironmentType SupportedEnvironment
        {
            // Only subclasses can narrow the environments; the default is All.
            protected set { _supportedEnv = value; }
            get { return _supportedEnv; }
        }

        /// <summary>
        /// implement by code that should be run when this prereq is started
        /// </summary>
        /// <param name="env">global environment</param>
        /// <param name="host">global fallback for ui win state change/owner</param>
        /// <returns>true to succeed, false to fail</returns>
        public virtual bool Run(Prism.Runtime.AES.Host.Environment env, IPrerequisitesHost host)
        {
            // The default Run succeeds without doing anything.
            return true;
        }

        /// <summary>
        /// Checks and or Sets the Availablity of an item
        /// </summary>
        public virtual bool Available
        {
            get { return _available; }
            // Prerequisites.RunNA runs only entries where this is false, and the flag is saved as
            // the "avl" attribute.
            set { _available = value; }
        }

        /// <summary>
        /// Gets the Key of the action which is unique among the collection of all Actions
        /// </summary>
        public string Key
        {
            get { return _key; }
        }

        /// <summary>
        /// writer for saving overridable data when needed, default does nothing.
        /// </summary>
        /// <param name="writer">valid xmltextwriter</param>
        public virtual void Save(XmlTextWriter writer)
        {
        }

        /// <summary>
        /// reader for loading overridable data when needed, default does nothing.
        /// </summary>
        /// <param name="reader">valid xmltextreader already passed Start Element</param>
        public virtual void Load(XmlTextReader reader)
        {
        }
    }
}
