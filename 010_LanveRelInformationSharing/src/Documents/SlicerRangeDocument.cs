using System.Collections.Generic;
using System.Linq;

using LanveRel.GridServices;

using Prism.Runtime.AES;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// This class represents a document which contains information about a range associated with a slicer.
    /// This class represents either a single specific selection from the visualization or the identifiers of the origins of the data, and is responsible for
    /// providing the document context commands that can operate on that specific selection.
    /// </summary>
    /// <remarks>
    /// A range may be thought of as a specific selection from the visualization.
    /// </remarks>
    [AttachContextCommand( "Prism.Runtime.AES.Commands.SetChildrenInContextCommand" )]
    public class SlicerRangeDocument : RangeDocument
    {
        /// <summary>
        /// Reference to the slicer range that this document instance represents.
        /// </summary>
        protected SlicerRange slicerRange;
        /// <summary>
        /// Reference to the report that contains the <see cref="slicerRange"/>. Is set at the constructor.
        /// </summary>
        protected Report report;
        /// <summary>
        /// DID of the slicer this selection applies to. 
        /// Setting this property to a new value will disable the previous slicer if it is not null, and enable the new
        /// slicer.
        /// </summary>
        protected string slicerDID;

        /// <summary>
        /// The default constructor for the SlicerRangeDocument
        /// Initially instantiates class fields, and make sure the new range's id and title are assigned correctly.
        /// </summary>
        /// <param name="slicerRange">SlicerRange document to attach to this document</param>
        /// <param name="report">the Report which this SlicerRange document belongs to</param>
        /// <param name="title">title to assign to this document</param>
        /// <param name="parent">parent to assign to this document</param>
        public SlicerRangeDocument( SlicerRange slicerRange, Report report, string title, IDocument parent )
            : base( slicerRange, title, parent )
        {
            // Store the title and the report that contains the range.
            this._title = title;
            this.report = report;
        }

        /// <summary>
        /// A constructor to create an instance of this class
        /// </summary>
        /// <param name="slicerRange">SlicerRange to reference</param>
        /// <param name="report">Report of which the <paramref name="slicerRange"/> belongs to</param>
        /// <param name="title">unique title to assign to this document</param>
        /// <param name="parent">parent object</param>
        /// <param name="DID">DID to assign to this document</param>
        public SlicerRangeDocument( SlicerRange slicerRange, Report report, string title, IDocument parent, string DID )
            : base(title, parent, DID)
        {
            this.range = slicerRange;
            this.report = report;
        }

        /// <summary>
        /// A constructor to create an instance of this class
        /// </summary>
        /// <param name="parent">parent object</param>
        /// <param name="slicerRange">SlicerRange to reference</param>
        /// <param name="report">Report of which the <paramref name="slicerRange"/> belongs to</param>
        /// <param name="did">DID to assign to this document</param>
        public SlicerRangeDocument( SlicerRange slicerRange, Report report, IDocument parent,  string did )
            : base( parent, did )
        {
            this.range = slicerRange;
            this.report = report;
        }

        /// <summary>
        /// Gets the SlicerRange that this class wraps.
        /// </summary>
        public SlicerRange SlicerRange
        {
            get
            {
                // The cast yields null when the wrapped range is not a SlicerRange.
                return range as SlicerRange;
            }
        }

        /// <summary>
        /// Gets or sets the DID of the slicer this selection applies to. 
        /// Setting this property to a new value will disable the previous slicer if it is not null, and enable the new
        /// slicer.
        /// </summary>
        public string SlicerDID
        {
            get
            {
                return slicerDID;
            }
            // The previous slicer is removed from the context documents only if it was registered,
            // so replacing the DID does not fail on a missing key.
            set
            {
                // Remove the old DID from ContextDocuments
                if( slicerDID != null &&
                   ContextDocuments.ContainsKey( slicerDID ) )
                {
                    ContextDocuments.Remove( slicerDID );
                }

                // Set the new DID
                slicerDID = value;
                // The new DID is looked up and added even when it equals the old one or is null,
                // so a lookup that finds no document adds a null context.
                ContextDocuments.Add( _env.RDT.FindDocument( value ) as IContext );
            }
        }

        /// <summary>
        /// Gets the Report that this class belongs to.
        /// </summary>
        public Report Report
        {
            get
            {
                return report;
            }
        }
        /// <summary>
        /// Handle document context activation event: enabling/disabling the commands that depend on the
        /// activation of the document.
        /// </summary>
        public override void ActivateContext()
        {
            base.ActivateContext();
        }

        /// <summary>
        /// Called when a command execution is finished.
        /// </summary>
        /// <param name="source">A command object which has just finished execution.</param>
        /// <param name="e">Event argument.</param>
        public override void OnCommandExecutionFinished( ICommand source, CommandEventArgs e )
        {
            base.OnCommandExecutionFinished( source, e );
        }
    }
}
