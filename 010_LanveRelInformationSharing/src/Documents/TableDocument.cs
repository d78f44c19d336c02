/*
 * Represents a table-grid element. Every constructor creates a TableGrid and a
 * MemberRangesDocument. The title-only constructor names that range document "SelectedMembers",
 * and the other constructors name it "selected member ranges". Activation enables
 * IntelliApp_RefreshElement only when the report matrix is non-empty. Panels exposes two panels,
 * rows and background, filled straight from the grid's own set collections.
 */
#region Using Directives

using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;

using LanveRel.GridServices;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Widgets;

#endregion

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Represents a table grid document. A tagged type for TableGrid.
    /// </summary>
    public class TableDocument : GridDocument
    {
        public const string _RootNode = "Table";

        public TableDocument( string title, IDocument parent ) :
            base( title, parent )
        {
            report = new TableGrid();
            memberRangesDocument = new MemberRangesDocument( "SelectedMembers", this );
        }

        public TableDocument( string title, IDocument parent, string DID, ReportLayoutStyle layout )
            : base( title, parent, DID )
        {
            report = new TableGrid();
            memberRangesDocument = new MemberRangesDocument( "selected member ranges", this );
        }

        public TableDocument( string title, IDocument parent, string DID )
            : base( title, parent, DID )
        {
            report = new TableGrid();
            memberRangesDocument = new MemberRangesDocument( "selected member ranges", this );
        }

        public TableDocument( string title, IDocument parent, string DID, int formulaCounter )
            : base( title, parent, DID, formulaCounter )
        {
            report = new TableGrid();
            memberRangesDocument = new MemberRangesDocument( "selected member ranges", this );
        }

        public TableDocument( Prism.Runtime.AES.Host.Environment env, string did )
            : base( env, did )
        {
            report = new TableGrid();
            memberRangesDocument = new MemberRangesDocument( "selected member ranges", this );
        }

        /// <summary>
        /// The base environment constructor takes neither title nor formula counter, so both are
        /// assigned here after it runs.
        /// </summary>
        public TableDocument( Prism.Runtime.AES.Host.Environment env, string did, string title, int formulaCounter )
            : base( env, did )
        {
            Title = title;
            newFormulaCounter = formulaCounter;
            report = new TableGrid();
            memberRangesDocument = new MemberRangesDocument( "selected member ranges", this );
        }

        public override void ActivateContext()
        {
            base.ActivateContext();
            // With a null report, the command's state is left as the base activation left it.
            if( Report != null )
            {
                ContextCommands["IntelliApp_RefreshElement"].Enabled = !Report.Matrix.IsEmpty;
            }
        }



        public override void OnCommandExecutionFinished( ICommand source, CommandEventArgs e )
        {
            base.OnCommandExecutionFinished( source, e );
        }

        public override WidgetPanel[] Panels
        {
            get
            {
                // Every constructor here stores a TableGrid, so this cast yields a grid unless
                // report has been reassigned to another type.
                TableGrid grid = report as TableGrid;
                WidgetPanel[] panels = new WidgetPanel[2];
                panels[0] = new WidgetPanel( PanelType.Rows );
                panels[0].HeaderCaption = "Rows";
                // Sets is given the RowSets value itself rather than a copy in a new list.
                // BackgroundSets is treated the same way.
                panels[0].Sets = grid.RowSets;

                panels[1] = new WidgetPanel( PanelType.Background );
                panels[1].Sets = grid.BackgroundSets;
                panels[1].HeaderCaption = "Background";

                return panels;
            }
            set
            {
                // Assigned panels go to the base. The getter ignores them and rebuilds from the
                // grid.
                base.Panels = value;
            }
        }
    }
}
