using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.IntelliTheme;

using Environment = Prism.Runtime.AES.Host.Environment;


namespace Prism.Runtime.AES.Documents
{
    /// <summary>
    /// Base CLass for DocumentListener Components
    /// </summary>
    public abstract class DocumentListenerBase  : IDocumentListener
    {
        ///<summary>
        ///Constructor
        ///</summary>
        ///<param name="environment">the listener document manager provider</param>
        protected DocumentListenerBase(Environment environment)
        {
            _environment = environment;
            ListenToDocumentEventAttribute[] ar = (ListenToDocumentEventAttribute[])this.GetType().GetCustomAttributes(typeof(ListenToDocumentEventAttribute), true);
            // One entry per ListenToDocumentEventAttribute, in attribute order; empty when the
            // type has none.
            _docType = new string[ar.Length];
            for (int i = 0; i < ar.Length; i++)
            {
                _docType[i] = ar[i].Type;
            }
            // The listener is registered once per attribute, so a type with two attributes is
            // registered twice; Args are not passed on.
            if (ar.Length > 0)
            {
                for (int i = 0; i < ar.Length; i++)
                {
                    if (ar[i].Args != null)
                    {
                        object[] op = ar[i].Args;
                        environment.RegisterDocumentListener(this);
                    }
                    else
                    {
                        environment.RegisterDocumentListener(this);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the document manager that informs the content change listener
        /// </summary>
        public Environment Environment
        {
            get { return _environment; }
        }

        #region IDocumentListener Members

        protected Environment _environment;
        protected string[] _docType;

        /// <summary>
        /// Registers a document
        /// </summary>
        /// <param name="document"></param>
        public void RegisterDocument(IDocument document)
        {
          
        }
        #endregion

        #region IDocumentListener Delegate Implementation

        /// <summary>
        /// handler invoked by a source document when ever it changes context.
        /// We are specifically interested in document is a 
        /// in current context
        /// </summary>
        public virtual void OnDocumentChangedContext(IContext source, EventArgs e)
        {
        }

        /// <summary>
        /// handler invoked by a source document when ever 
        /// it gained the context.
        /// </summary>
        public virtual void OnDocumentGainedContext(IContext source, EventArgs e)
        {

        }

        /// <summary>
        /// Handler invoked by a source document when 
        /// it looses its asscoiated context.
        /// </summary>
        public virtual void OnDocumentLostContext(IContext source, EventArgs e)
        {

        }


        /// <summary>
        /// Handler invoked by a source document when 
        /// a command tied to the document was
        /// succesfully executed. For eg. The document may have 
        /// with a command tied to it..say "edit"
        /// </summary>
        public virtual void OnDocumentUpdated(IDocument source,
            ICommand command, EventArgs e)
        {

        }

        /// <summary>
        /// occurs when document is attached 
        /// </summary>
        /// <param name="source"></param>
        public virtual void OnDocumentAttached(IDocument source)
        {

        }


        /// <summary>
        /// occurs when the document is detatched
        /// </summary>
        /// <param name="source"></param>
        public virtual void OnDocumentDetached(IDocument source)
        {

        }

        #endregion

        #region IDocumentListener Members


        /// <summary>
        /// The document types named by the attributes; never null, possibly empty.
        /// </summary>
        public string[] DocumentType
        {
            get { return _docType; }
        }

        #endregion
    }
}
