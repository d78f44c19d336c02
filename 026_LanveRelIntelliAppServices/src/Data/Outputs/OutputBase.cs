/*
 * Abstract base for outputs. It holds an ID, name, caption and details, plus a tool flag that only
 * CreateTool sets. Subclasses supply suggestion generation and the RunThrought step that processes
 * an IntelliValue.
 */
namespace LanveRel.IntelliAppServices.Data.Outputs
{
    using System;
    using System.Xml;
    using LanveRel.IntelliAppServices.Parameters;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.Online;
    using Prism.Runtime.Common.Menus;
	using Prism.Runtime.AES.Tools;

    public abstract class OutputBase
    {
        /// <summary>
        /// Stays false for every instance except those made by CreateTool.
        /// </summary>
        private bool _istool;
        
        private string _caption;

        private string _name;
        private string _details;

        private string _id;

        protected OutputBase()
        {
        }

        /// <summary>
        /// All three strings must be non-null and non-empty. Each instance built this way gets a
        /// fresh ID from KeyGen with the "OP" prefix.
        /// </summary>
        protected OutputBase(string name, string caption, string details)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
            PrismNullArgumentException.VerifyNotNullOrEmpty(caption, "caption");
            PrismNullArgumentException.VerifyNotNullOrEmpty(details, "details");
            _id = KeyGen.Instance.GenerateNewGuid("OP");
            _name = name;
            _caption = caption;
            _details = details;
        }

        /// <summary>
        /// Reads nothing from the reader, so the ID, name, caption and details stay null.
        /// </summary>
        protected OutputBase(XmlTextReader reader)
        {
        }

        public bool IsTool
        {
            get { return _istool; }
        }


        /// <summary>
        /// T must derive from OutputBase, or a TypeErrorException is thrown. Activator needs a
        /// public constructor on T that takes three strings. Each one receives "TOOL", and the
        /// result is marked as a tool.
        /// </summary>
        public static T CreateTool<T>()
        {
            if (!typeof (T).IsSubclassOf(typeof (OutputBase)))
            {
                throw new TypeErrorException("Expecting " + typeof (T) + " to be an OutputBase.");
            }
            T reValue = (T)Activator.CreateInstance(typeof(T), new object[] { "TOOL", "TOOL", "TOOL" });
            (reValue as OutputBase)._istool = true;
            return reValue;
        }


        public abstract PrismCustomContextMenuItems tGenerateSuggestionsFor(object o);
        public abstract void RunThrought(IntelliValue input);
    }
}
