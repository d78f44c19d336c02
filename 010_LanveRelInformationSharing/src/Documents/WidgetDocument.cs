using System;



using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;


using GEN = System.Collections.Generic;
using Prism.Runtime.AES.Serialization;
using LanveRel.InformationSharing.CanvasViews;
using Prism.Runtime.AES.Commands;

using Prism.Runtime.AES.Host;


namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// This class represents a Prism intellitheme document type that supports a header.
    /// <para>Note that none of the modifications to this object's properties causes a canvas refresh.
    /// to refresh a canvas call IDocument.DocumentChanged</para>
    /// </summary>    
    public abstract class WidgetDocument : ElementWithHeaderDocument
    {
        #region Constructor
        /// <summary>
        /// Theme, header and commands are created by the base constructor taking a title and
        /// parent.
        /// </summary>
        public WidgetDocument(string title, IDocument parent)
            : base(title, parent)
        {
        }
        /// <summary>
        /// Uses an empty title, so the themed and header setup of the base still runs.
        /// </summary>
        public WidgetDocument(IDocument parent)
            : this(string.Empty, parent)
        {
        }
        public WidgetDocument(string title, IDocument parent, string DID)
            : base(title, parent, DID)
        {
        }
        /// <summary>
        /// Goes through the title constructor with an empty title; like it, the base leaves theme
        /// and header unset.
        /// </summary>
        public WidgetDocument(IDocument parent, string did)
            : this(string.Empty, parent, did)
        { }
        /// <summary>
        /// No theme or header is built here, as in the base environment constructor.
        /// </summary>
        public WidgetDocument(Prism.Runtime.AES.Host.Environment env, string did)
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
            // Adds nothing; the base ignores commands of other documents and reacts to theme
            // changes.
            base.OnCommandExecutionFinished(source, e);
        }
        #endregion

        #region Properties
        #endregion
       
    }
}
