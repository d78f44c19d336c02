using System;


using Prism.Runtime.AES;
using Prism.Runtime.Base.Exceptions;


using GEN = System.Collections.Generic;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;

using Prism.Runtime.AES.Host;


namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// This class represents a Prism intellitheme document type that supports a header.
    /// <para>Note that none of the modifications to this object's properties causes a canvas refresh.
    /// to refresh a canvas call IDocument.DocumentChanged</para>
    /// </summary>    
    public abstract class SelectionWidgetDocument : WidgetDocument
    {
        #region Constructor
        /// <summary>
        /// Theme and header are created in the base chain for this constructor and for the
        /// parent-only one.
        /// </summary>
        public SelectionWidgetDocument(string title, IDocument parent)
            : base(title, parent)
        {
        }
        public SelectionWidgetDocument(IDocument parent)
            : base(parent)
        {
        }
        public SelectionWidgetDocument(string title, IDocument parent, string DID)
            : base(title, parent, DID)
        {
        }
        /// <summary>
        /// The DID and environment constructors leave theme and header for later setup.
        /// </summary>
        public SelectionWidgetDocument(IDocument parent, string did)
            : base(parent, did)
        { }
        public SelectionWidgetDocument(Prism.Runtime.AES.Host.Environment env, string did)
            : base(env, did)
        {
        }

        #endregion

        #region Methods
        // Summary:
        //      This command will be called when a registered command was executed.
        //      Note that each time a command is executed, this method will be called.
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            // Only defers to the base handling of finished commands.
            base.OnCommandExecutionFinished(source, e);
        }
        #endregion

        #region Properties
        #endregion
      
    }
}
