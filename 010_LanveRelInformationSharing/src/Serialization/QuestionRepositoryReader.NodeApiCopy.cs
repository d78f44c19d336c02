/*
 * Turns repository nodes into slicer documents on question pages. Each load or fetch method finds
 * the target PrismDocument, returns if the host page is not a Question page, and creates a
 * SlicerDocument for the node. It then builds one ChainsCommand: an add or paste step, any
 * heterarchy or browseable-list setup, and LoadSlicerDefinitionCommand, and runs it. Overloads
 * without a document pick a free canvas point. ReadDocument and ReadPage create or find the
 * QuestionDocument and pass the nodes group to the reader registered for its type.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.RepositoryServices;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliApp;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.Serialization
{
    public partial class QuestionRepositoryReader : IRepositoryReader
    {
        /// <summary>
        /// Ignores nodes that are not slicers. A nested node's document comes from its parent
        /// slicer's document; any other node uses its root document. Either way the result must
        /// itself be a PrismDocument.
        /// </summary>
        public void LoadReadRequest ( INode node, string commandUniqueID )
        {
            Slicer slicer = node as Slicer;
            if(slicer == null)
                return;

            PrismDocument prismDocument;
            if ( node.ParentNode is Slicer )
                prismDocument = RepositoryDocument.GetInstance ().GetParentDocument ( node.ParentNode.UId ) as PrismDocument;
            else
                prismDocument = RepositoryDocument.GetInstance ().GetRootDocument ( node.UId ) as PrismDocument;

            if ( prismDocument == null )
                return;

            IApplication app = prismDocument.GetIntelliApp(false);
            if ( app.PageInfo.Page.PageType != IntelliPageType.Question )
                return;

            // Starts 50 pixels inside the visible canvas and moves right by 50 until no context
            // document holds the point. For example, (100,200) gives (150,250), then (200,250) if
            // that is taken; the vertical position never changes.
            int leftPos = prismDocument.Canvas.UnzoomedPosition.X + 50;
            int topPos = prismDocument.Canvas.UnzoomedPosition.Y + 50;
            while ( prismDocument.ContextDocuments.Contains ( leftPos, topPos ) )
                leftPos += 50;

            SlicerDocument rootSlicerDocument = new SlicerDocument ( app.PageInfo.PrismEnvironment, slicer );
            ChainsCommand command = prismDocument.CreateContextCommand ( "ChainsC" ) as ChainsCommand;
            AddElementCommand addElementCommand = prismDocument.CreateContextCommand ( "AddElement" ) as AddElementCommand;
            command.AddCommand ( addElementCommand, rootSlicerDocument );
            // The location is set after queuing but before Execute, so the element is placed there
            // when the chain adds it.
            rootSlicerDocument.SetLocation ( leftPos, topPos, true );

            if ( node is Heterarchy )
            {
                // The filter command's slicer gets the node's hierarchies, drillable elements and
                // layout before the command is queued.
                HeterarchyAbstractSlicerCommand heterarchyCommand = prismDocument.CreateContextCommand ( "HeterarchyFilter", new object[] { null, "FilterItems", rootSlicerDocument.Slicer } ) as HeterarchyAbstractSlicerCommand;
                (heterarchyCommand.HeterarchySlicer.Heterarchy as Heterarchy).Hierarchies = (node as Heterarchy).Hierarchies;
                heterarchyCommand.HeterarchySlicer.DrillableElements = (node as Heterarchy).HeterarchyElements;
                heterarchyCommand.HeterarchySlicer.Layout = (node as Heterarchy).Layout;
                command.AddCommand ( heterarchyCommand, "HeterarchyFilter", new object[] { rootSlicerDocument.Slicer } );
            }
            else if ( node is BrowseableListElement )
            {
                // Passes the node's list settings by name to the AssignBrowseableListCommand.
                command.AddCommand ( "AssignBrowseableListCommand", new object[] { rootSlicerDocument, false, ( node as BrowseableListElement ).SlicerMode, ( node as BrowseableListElement ).ElementsToSelect, ( node as BrowseableListElement ).ViewType, ( node as BrowseableListElement ).UiSelectionType, ( node as BrowseableListElement ).AttributesIds, ( node as BrowseableListElement ).AttributeValueTypes, ( node as BrowseableListElement ).AttributeTimeTypes, ( node as BrowseableListElement ).HierarchiesIds, ( node as BrowseableListElement ).Groups, ( node as BrowseableListElement ).Members, false } );
            }

            // Queued last, so the definition loads after the element exists and after any setup
            // has run.
            command.AddCommand ( "LoadSlicerDefinitionCommand", new object[] { rootSlicerDocument.Slicer } );
            command.Execute ();
        }

        /// <summary>
        /// Uses the given document and computes no position. The new slicer receives context once
        /// it is added.
        /// </summary>
        public void LoadReadRequest ( INode node, string commandUniqueID, PrismDocument prismDocument )
        {
            if(prismDocument == null)
                return;

            Slicer slicer = node as Slicer;
            if(slicer == null)
                return;

            IApplication app = prismDocument.GetIntelliApp(false);
            if ( app.PageInfo.Page.PageType != IntelliPageType.Question )
                return;
            SlicerDocument rootSlicerDocument = new SlicerDocument ( app.PageInfo.PrismEnvironment, slicer );
            ChainsCommand command = prismDocument.CreateContextCommand ( "ChainsC" ) as ChainsCommand;
            AddElementCommand addElementCommand = prismDocument.CreateContextCommand ( "AddElement" ) as AddElementCommand;
            addElementCommand.GiveContextAfterAddition = true;
            command.AddCommand ( addElementCommand, new object[]{rootSlicerDocument} );

            if ( node is Heterarchy )
            {
                HeterarchyAbstractSlicerCommand heterarchyCommand = prismDocument.CreateContextCommand ( "HeterarchyFilter", new object[] { null, "FilterItems", rootSlicerDocument.Slicer } ) as HeterarchyAbstractSlicerCommand;
                (heterarchyCommand.HeterarchySlicer.Heterarchy as Heterarchy).Hierarchies = (node as Heterarchy).Hierarchies;
                heterarchyCommand.HeterarchySlicer.DrillableElements = (node as Heterarchy).HeterarchyElements;
                heterarchyCommand.HeterarchySlicer.Layout = (node as Heterarchy).Layout;
                command.AddCommand ( heterarchyCommand, "HeterarchyFilter", new object[] { rootSlicerDocument.Slicer } );
            }
            else if ( node is BrowseableListElement )
            {
                command.AddCommand ( "AssignBrowseableListCommand", new object[] { rootSlicerDocument, false, ( node as BrowseableListElement ).SlicerMode, ( node as BrowseableListElement ).ElementsToSelect, ( node as BrowseableListElement ).ViewType, ( node as BrowseableListElement ).UiSelectionType, ( node as BrowseableListElement ).AttributesIds, ( node as BrowseableListElement ).AttributeValueTypes, ( node as BrowseableListElement ).AttributeTimeTypes, ( node as BrowseableListElement ).HierarchiesIds, ( node as BrowseableListElement ).Groups, ( node as BrowseableListElement ).Members, false } );
            }

            command.AddCommand ( "LoadSlicerDefinitionCommand", new object[] { rootSlicerDocument.Slicer } );
            command.Execute ();
        }

        /// <summary>
        /// Creates a QuestionDocument for the page, with its data source taken from the host
        /// application. The group then goes to whatever reader is registered for its runtime type,
        /// with prismPage.Document as the target; that target is null when it is not a
        /// QuestionDocument.
        /// </summary>
        public INode ReadDocument ( NodesGroup nodesGroup, IApplication app )
        {
            PageInfo pageInfo = app.PageInfo;
            QuestionDocument questionDoc = new QuestionDocument ( pageInfo.PrismPage, pageInfo.DId, pageInfo.Proxy[PrismProxyIds.Title] as string );
            questionDoc.SetDataSource ( (app as InformationSharingIntelliApp).DataSourceDID );

            PrismPage prismPage = app.PageInfo.PrismPage as PrismPage;
            // When the page's own document is a question, the page is removed from it by DID
            // before the group is read.
            if ( prismPage.Document is QuestionDocument )
                (prismPage.Document as QuestionDocument).RemovePage ( prismPage.DID );

            QuestionDocument question = prismPage.Document as QuestionDocument;

            IRepositoryReader reader = RepositoryDocument.GetInstance ().GetObjectReader ( nodesGroup.GetType ().ToString () );
            reader.LoadReadRequest ( nodesGroup, string.Empty, question );
            return nodesGroup;
        }

        /// <summary>
        /// Throws for non-slicer nodes. For a nested node, any existing slicer element with the
        /// same UId is removed first, so the fetched definition replaces it. A page document found
        /// by the lookup is replaced by its parent. No heterarchy or list setup is applied here.
        /// </summary>
        public void FetchSlicerDefinition ( INode node, string commandUniqueID )
        {
            Slicer slicer = ( node as Slicer );
            if ( slicer == null )
                throw new System.ArgumentNullException ( "The object to be fetched has to be a slicer" );

            PrismDocument prismDocument;
            if ( node.ParentNode is Slicer )
            {
                IDocument doc = RepositoryDocument.GetInstance ().GetParentDocument ( node.ParentNode.UId );
                if ( doc is PageDocument )
                    doc = (doc as PageDocument).Parent;

                if ( doc is QuestionDocument )
                    (doc as QuestionDocument).RemoveElement ( (doc as QuestionDocument).GetSlicer ( slicer.UId ) as ElementDocument );

                prismDocument = doc as PrismDocument;
            }
            else
            {
                IDocument doc = RepositoryDocument.GetInstance ().GetRootDocument ( node.UId );
                if ( doc is PageDocument )
                    doc = (doc as PageDocument).Parent;

                prismDocument = doc as PrismDocument;
            }

            if ( prismDocument == null )
                return;

            // Unlike LoadReadRequest, the host application comes from GetParentHost.
            IApplication app = prismDocument.GetParentHost();
            if ( app.PageInfo.Page.PageType != IntelliPageType.Question )
                return;

            int leftPos = prismDocument.Canvas.UnzoomedPosition.X + 50;
            int topPos = prismDocument.Canvas.UnzoomedPosition.Y + 50;
            while ( prismDocument.ContextDocuments.Contains ( leftPos, topPos ) )
                leftPos += 50;

            SlicerDocument rootSlicerDocument = new SlicerDocument ( app.PageInfo.PrismEnvironment, slicer );
            ChainsCommand command = prismDocument.CreateContextCommand ( "ChainsC" ) as ChainsCommand;
            AddElementCommand addElementCommand = prismDocument.CreateContextCommand ( "AddElement" ) as AddElementCommand;
            command.AddCommand ( addElementCommand, rootSlicerDocument );
            rootSlicerDocument.SetLocation ( leftPos, topPos, true );
            command.AddCommand ( "LoadSlicerDefinitionCommand", new object[] { rootSlicerDocument.Slicer } );
            command.Execute ();
        }

        /// <summary>
        /// Throws when the document is null or the node is not a slicer. On a QuestionDocument, the
        /// existing slicer with the node's UId is removed first. The new one is then placed at the
        /// first free canvas point and its definition loaded.
        /// </summary>
        public void FetchSlicerDefinition ( INode node, string commandUniqueID, PrismDocument parentDocument )
        {
            if(parentDocument == null)
                throw new System.ArgumentNullException("The document cannot be null");

            Slicer slicer = (node as Slicer);
            if ( slicer == null )
                throw new System.ArgumentNullException ( "The object to be fetched has to be a slicer" );

            if(parentDocument is QuestionDocument)
                (parentDocument as QuestionDocument).RemoveElement((parentDocument as QuestionDocument).GetSlicer(slicer.UId) as ElementDocument);

            IApplication app = parentDocument.GetIntelliApp(false);
            if ( app.PageInfo.Page.PageType != IntelliPageType.Question )
                return;

            int leftPos = parentDocument.Canvas.UnzoomedPosition.X + 50;
            int topPos = parentDocument.Canvas.UnzoomedPosition.Y + 50;
            while ( parentDocument.ContextDocuments.Contains ( leftPos, topPos ) )
                leftPos += 50;

            SlicerDocument rootSlicerDocument = new SlicerDocument ( app.PageInfo.PrismEnvironment, slicer );
            ChainsCommand command = parentDocument.CreateContextCommand ( "ChainsC" ) as ChainsCommand;
            AddElementCommand addElementCommand = parentDocument.CreateContextCommand ( "AddElement" ) as AddElementCommand;
            command.AddCommand ( addElementCommand, new object[]{rootSlicerDocument} );
            rootSlicerDocument.SetLocation ( leftPos, topPos, true );
            command.AddCommand ( "LoadSlicerDefinitionCommand", new object[] { rootSlicerDocument.Slicer } );
            command.Execute ();
        }

        /// <summary>
        /// A group with no parent node gets a new QuestionDocument under the RDT's root document,
        /// with the page's DID, title and data source. A nested group uses the QuestionDocument
        /// already registered under its parent node's UId. If neither exists, it throws.
        /// </summary>
        public INode ReadPage ( NodesGroup nodesGroup, IApplication app )
        {
            QuestionDocument questionDocument = null;
            if ( nodesGroup.ParentNode == null )
            {
                QuestionDocument doc = new QuestionDocument ( app.PageInfo.PrismEnvironment.RDT.GetRootDocument<Document>(),
                    app.PageInfo.DId,
                    ( string ) app.PageInfo.Proxy[PrismProxyIds.Title] );

                doc.SetDataSource ( (app as InformationSharingIntelliApp).DataSourceDID );
                questionDocument = doc;
            }
            else
                questionDocument = app.PageInfo.PrismEnvironment.RDT.GetDocument ( nodesGroup.ParentNode.UId ) as QuestionDocument;

            if ( questionDocument == null )
                throw new System.ArgumentNullException ( "The question document has to be initialized before reading informations" );

            IRepositoryReader itemReader = RepositoryDocument.GetInstance().GetObjectReader(nodesGroup.GetType().ToString());
            itemReader.LoadReadRequest(nodesGroup, string.Empty, questionDocument);
            return nodesGroup;
        }

        /// <summary>
        /// Adds a slicer for node and links it to parentNode. The parent model is changed at once,
        /// while the paste runs only when the chain executes. For a slicer parent, node is added to
        /// its input parameter. For a Set, node becomes its slicer. Any other parent gets only the
        /// added element and the definition load.
        /// </summary>
        public void LoadNewElementRequest ( INode parentNode, INode node, string commandUniqueID )
        {
            PrismDocument prismDocument;
            if ( node.ParentNode is Slicer )
            {
                IDocument doc = RepositoryDocument.GetInstance ().GetParentDocument ( node.ParentNode.UId );
                if ( doc is PageDocument )
                    doc = (doc as PageDocument).Parent;

                prismDocument = doc as PrismDocument;
            }
            else
            {
                IDocument doc = RepositoryDocument.GetInstance ().GetRootDocument ( node.UId );
                if ( doc is PageDocument )
                    doc = (doc as PageDocument).Parent;

                prismDocument = doc as PrismDocument;
            }

            if ( prismDocument == null )
                return;

            IApplication app = prismDocument.GetParentHost();
            if ( app.PageInfo.Page.PageType != IntelliPageType.Question )
                return;

            int leftPos = prismDocument.Canvas.UnzoomedPosition.X + 50;
            int topPos = prismDocument.Canvas.UnzoomedPosition.Y + 50;
            while ( prismDocument.ContextDocuments.Contains ( leftPos, topPos ) )
                leftPos += 50;

            SlicerDocument rootSlicerDocument = new SlicerDocument ( app.PageInfo.PrismEnvironment, node as Slicer );
            ChainsCommand command = prismDocument.CreateContextCommand ( "ChainsC" ) as ChainsCommand;
            AddElementCommand addElementCommand = prismDocument.CreateContextCommand ( "AddElement" ) as AddElementCommand;
            addElementCommand.GiveContextAfterAddition = false;
            command.AddCommand ( addElementCommand, rootSlicerDocument );
            rootSlicerDocument.SetLocation ( leftPos, topPos, true );

            if ( parentNode is Slicer )
            {
                command.AddCommand ( "Edit_Paste", new object[] { command, new object[] { rootSlicerDocument }, new object[]{ GetDocument(prismDocument, parentNode)}, true, false } );
                (parentNode as Slicer).InputParameter.Add ( node as Variable );
            }
            else if ( parentNode is Set )
            {
                command.AddCommand ( "Edit_Paste", new object[] { command, new object[] { rootSlicerDocument }, new object[]{ GetDocument(prismDocument, parentNode)}, true, false } );
                (parentNode as Set).Slicer = node as Slicer;
            }

            command.AddCommand ( "LoadSlicerDefinitionCommand", new object[] { rootSlicerDocument.Slicer } );
            command.Execute ();
        }

        /// <summary>
        /// No position is computed. The Edit_PasteElement step, not an AddElement step, places the
        /// new slicer document against the parent's document, and the parent model is changed
        /// before the chain runs.
        /// </summary>
        public void LoadNewElementRequest ( INode parentNode, INode node, string commandUniqueID, PrismDocument prismDocument )
        {
            if(prismDocument == null)
                return;

            IApplication app = prismDocument.GetIntelliApp(false);
            if ( app.PageInfo.Page.PageType != IntelliPageType.Question )
                return;

            SlicerDocument rootSlicerDocument = new SlicerDocument ( app.PageInfo.PrismEnvironment, node as Slicer );
            ChainsCommand command = prismDocument.CreateContextCommand ( "ChainsC" ) as ChainsCommand;
            AddElementCommand addElementCommand = prismDocument.CreateContextCommand ( "AddElement" ) as AddElementCommand;
            addElementCommand.GiveContextAfterAddition = false;
            command.AddCommand ( "Edit_PasteElement", new object[] { command, new object[] { rootSlicerDocument }, new object[]{ GetDocument(prismDocument, parentNode)}, true, false } );

            if ( parentNode is Slicer )
                (parentNode as Slicer).InputParameter.Add ( node as Variable );
            else if ( parentNode is Set )
                (parentNode as Set).Slicer = node as Slicer;

            command.AddCommand ( "LoadSlicerDefinitionCommand", new object[] { rootSlicerDocument.Slicer } );
            command.Execute ();
        }

        /// <summary>
        /// Looks the node's UId up in the RDT first. Otherwise it searches only the selected
        /// context documents for a slicer document whose SlicerUniqueID equals the node's UniqueID.
        /// It returns null if both fail.
        /// </summary>
        private IDocument GetDocument ( IDocument document, INode node )
        {
            IDocument dest = document.Documents.RDT.GetDocument ( node.UId );
            if ( dest == null ) foreach ( var doc in ( document as PrismDocument ).ContextDocuments )
                {
                    if ( ( doc is SlicerDocument ) && ( doc as SlicerDocument ).SlicerUniqueID.Equals ( node.UniqueID ) )
                    {
                        return doc;
                    }
                }

            return dest;
        }
    }
}
