/*
 * Shows a set of filter slicers in a task-pane tree and adds copies of them to the current
 * question's canvas as slicer elements. Each tree node keeps its prototype slicer in Tag. A
 * double-click and the insert menu built from the nodes both go through
 * AddSlicerToContextHierarchy, while a drag hands a cloned slicer to drag-and-drop. Adding works
 * only in a QC environment with a question document as the current page, and asks for a data
 * source first if the question has none.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;

using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Menus;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Dialogs.QuestionComposition;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.Views.FiltersView
{
    [ViewHostType( PrismEnvironmentType.QC )]
    [ViewImage( "TaskpaneViews.Filter.png" )]
    [ViewTitle( "Filters" )]
    [ViewContext( PrismContextType.Question )]
    public class FiltersView: TaskPaneView
    {
        /// <summary>
        /// Created in the constructor and set to null on dispose; its node order also sets the
        /// order of the insert menu items.
        /// </summary>
        private       CustomTree oTree;

        /// <summary>
        /// Used both as the key and as the second argument of the insert menu collection.
        /// </summary>
        private const string _InsertSlicerMenuKey = "FiltersView_InsertSlicerMenu";

        public FiltersView( Prism.Runtime.AES.Host.Environment env ): base( env )
        {
            _title = "Filters";

            BorderStyle = BorderStyle.None;

            this.SuspendLayout();

            oTree = new CustomTree();

            oTree.Anchor            = ( AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right );
            // Starts at the view's current size; anchoring on all four sides then keeps it filling
            // the view as it resizes.
            oTree.Size              = this.Size;
            oTree.DrawBorder        = false;
            // With no selection the nodes act as buttons that are double-clicked or dragged, not
            // items to select.
            oTree.SelectionType     = CustomTreeSelectionTypes.NONE;
            oTree.RowHeight         = 24;
            oTree.Implementation    = new ListSmallIconImplementation();

            //Events
            oTree.BeforeDragStart           += new CustomTreeNodeCancelableHandler( oTree_BeforeDragStart );
            oTree.NodeDoubleClick           += new CustomTreeNodeMouseHandler( oTree_NodeDoubleClick );

            oTree.BorderStyle = BorderStyle.None;
            oTree.BorderColor = Color.Transparent;

            this.Controls.Add( oTree );

            // Passing false resumes layout without forcing an immediate layout pass.
            this.ResumeLayout( false );

            // These eleven nodes, in this order, are the whole palette and the whole insert menu.
            oTree.Nodes.Add( CreateObjectNode( FilterTools.FilterByMeasure ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.FilterByLabel ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.FilterByValue ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.FilterByAttribute ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.TopRanking ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.BottomRanking ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.TopPercentile ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.BottomPercentile ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.Intersection ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.Union ));
            oTree.Nodes.Add( CreateObjectNode( FilterTools.Exception ));
        }

        private CustomTreeNode CreateObjectNode( ISlicer slicer )
        {
            // Tag keeps the prototype slicer; callers clone it before it reaches a document, so
            // the palette copy is never shared.
            CustomTreeNode node = new CustomTreeNode( slicer.Caption, slicer.UniqueID );
            node.Image              = SlicerTools.GetSlicerImageSmall( slicer );
            node.Tag                = slicer;

            return node;
        }

        public SlicerDocument AddSlicerToContextHierarchy( ISlicer slicer, Rectangle destRectangle  )
        {
            // Bit test on the environment flags: any environment without the QC bit adds nothing
            // and returns null.
            if( ( _env.Type & PrismEnvironmentType.QC ) == 0 )
                return null;

            QuestionDocument curQuestion = _env.IntelliContext.IntelliPage as QuestionDocument;
            if( curQuestion == null )
                return null;

            // Both coordinates at int.MinValue mean no drop position was given, as in a
            // double-click, so the element goes to absolute point (48, 48) converted to canvas
            // coordinates.
            if( destRectangle.X == int.MinValue && destRectangle.Y == int.MinValue  )
                destRectangle.Location = curQuestion.Visual.ConvertAbsoluteToCanvas( 48, 48 );

            string dsDID = null;
            if( curQuestion.DataSourceDID != null )
                dsDID = curQuestion.DataSourceDID;
            else
            {
                // Choosing No, returning no values, or returning a first value that is not a
                // DataSourceDocument cancels the insert with null. Otherwise the chosen DID is
                // stored on the question, so later inserts skip the dialog.
                PrismDialogResultArgs dlgRes = _env.FrameManager.ShowFloatingModal( typeof( DefineDatasourceView ), new object[0] );
                if( dlgRes.DialogResult == DialogResult.No || dlgRes.ReturnValues == null || !( dlgRes.ReturnValues[0] is LanveRel.InformationSourceManager.Documents.DataSourceDocument ))
                    return null;

                dsDID = curQuestion.DataSourceDID = ( dlgRes.ReturnValues[0] as LanveRel.InformationSourceManager.Documents.DataSourceDocument ).DID;
            }

            AddElementCommand cmdAddElement = curQuestion.CreateContextCommand( "AddElement" ) as AddElementCommand;

            // The position is snapped to the canvas grid before the new element is created.
            cmdAddElement.InitLocation = Canvas.FitToGridSize( destRectangle.Location, curQuestion.Visual.GridSize );
            cmdAddElement.Execute( typeof( SlicerDocument ));

            SlicerDocument slicerDoc = cmdAddElement.NewDocument as SlicerDocument;
            slicerDoc.DataSourceDID = dsDID;
            // The new document gets the data source and a deep clone of the prototype, not the
            // palette's own slicer.
            slicerDoc.SetElementData(( ISlicer )slicer.DeepClone( false ));

            return slicerDoc;
        }

        public PrismCustomContextMenuItems CreateInsertSlicerMenu()
        {
            // Default overload that routes every item to InsertSlicerMenuExecuted.
            return CreateInsertSlicerMenu( new EventHandler( InsertSlicerMenuExecuted ));
        }

        public PrismCustomContextMenuItems CreateInsertSlicerMenu( EventHandler callback )
        {
            // A null callback falls back to the default overload, which always passes a non-null
            // handler, so this does not recurse.
            if( callback == null )
                return CreateInsertSlicerMenu();

            PrismCustomContextMenuItems res = new PrismCustomContextMenuItems( _InsertSlicerMenuKey, _InsertSlicerMenuKey, null );
            for( int i = 0; i < oTree.Nodes.Count; i++ )
            {
                // Each item carries the node's slicer as its tag; InsertSlicerMenuExecuted reads
                // it back together with the item's DestRectangle.
                PrismContextMenuItem mi = new ElementMenuItem( oTree.Nodes[i].Caption, oTree.Nodes[i].Image, oTree.Nodes[i].Caption, oTree.Nodes[i].Tag );
                mi.ExecutionCallback = callback;

                res.Add( mi );
            }

            return res;
        }

        protected override void Dispose( bool disposing )
        {
            // The IsDisposed check stops a second dispose from reaching the nulled tree; the
            // handlers are removed before the tree is disposed.
            if( disposing && !IsDisposed )
            {
                //Events
                oTree.BeforeDragStart           -= new CustomTreeNodeCancelableHandler( oTree_BeforeDragStart );
                oTree.NodeDoubleClick           -= new CustomTreeNodeMouseHandler( oTree_NodeDoubleClick );

                oTree.Dispose();
                oTree = null;
            }

            base.Dispose( disposing );
        }

        private void oTree_NodeDoubleClick( object sender, CustomTreeNodeMouseArgs e )
        {
            // The MinValue rectangle tells AddSlicerToContextHierarchy to use its default
            // position.
            AddSlicerToContextHierarchy( e.TreeNode.Tag as ISlicer, new Rectangle( int.MinValue, int.MinValue, 0, 0 ));
        }

        private void oTree_BeforeDragStart( object sender, CustomTreeNodeCancelableArgs e )
        {
            ISlicer slicer = e.TreeNode.Tag as ISlicer;
            // The drag carries a clone, so a drop target never gets the palette's prototype.
            DragData data = new DragData( null, ( ISlicer )slicer.DeepClone( false ), null );
            DoDragDrop( data, DragDropEffects.All );

            // Cancelling after DoDragDrop stops the tree's own drag handling for this node.
            e.Cancel = true;
        }

        private void InsertSlicerMenuExecuted( object sender, EventArgs e )
        {
            ElementMenuItem mi = sender as ElementMenuItem;
            // Senders that are not ElementMenuItem are ignored, because only that type supplies
            // DestRectangle.
            if( mi == null )
                return;

            ISlicer slicer        = ( sender as PrismContextMenuItem ).Tag as ISlicer;
            AddSlicerToContextHierarchy( slicer, mi.DestRectangle );
        }
    }
}
