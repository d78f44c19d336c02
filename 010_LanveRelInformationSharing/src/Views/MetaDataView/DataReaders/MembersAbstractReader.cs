/*
 * Fills a tree node with the members returned by a members query, and wraps the loading in a tree
 * update batch. ProcessQueryWrap clears the parent, stores it in the query's Tag, hooks the
 * handlers and runs the query on the explorer's query thread. Query_BeforeExecutionFinished then
 * either shows an error or empty state or calls LoadMembers. Query_ExecutionFinished unhooks
 * everything, expands the parent or hides its indicator, and ends any update that LoadMembers
 * began. The callback and _endUpdate live in fields, so a reader instance tracks one query at a
 * time.
 */
using System;
using System.Drawing;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;

using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Views.MetaDataView.DataReaders
{
    /// <summary>
    /// Reader reads metadata information of a datasource using QueryWrap and fills existing 
    /// DataExplorer nodes
    /// </summary>
    public abstract class MembersAbstractReader
    {
        /// <summary>
        /// True only when LoadMembers began the tree update itself, which means
        /// Query_ExecutionFinished must call EndUpdate.
        /// </summary>
        protected bool              _endUpdate;
        protected DataExplorer      _dexplorer;

        /// <summary>
        /// Kept so Query_ExecutionFinished can unsubscribe the same delegate.
        /// </summary>
        private EventHandler       _callback; //Callback executed after ExecutionFinished
        
        /// <summary>
        /// Creates a new instance of reader with specified dexplorer
        /// </summary>
        /// <param name="dexplorer">Dexplorer which knows about the tree</param>
        public MembersAbstractReader( DataExplorer dexplorer )
        {
            PrismNullArgumentException.VerifyNotNull( dexplorer, "dexplorer" );
            _dexplorer = dexplorer;
        }

        protected void ProcessQueryWrap( CustomTreeNode parent, QueryWrapBase query, EventHandler customCallback )
        {
            PrismNullArgumentException.VerifyNotNull( parent, "parent" );
            PrismNullArgumentException.VerifyNotNull( query, "query" );

            // Query_BeforeExecutionFinished reads the results through IMembersQueryWrap, so any
            // other query type is rejected here.
            TypeErrorException.CheckType<IMembersQueryWrap>( query );

            parent.Nodes.Clear();
            _callback   = customCallback;
            // Reset so the error and empty paths, which skip LoadMembers, never end an update they
            // did not begin.
            _endUpdate  = false;

            if( _callback != null )
                query.ExecutionFinished += _callback;

            query.ExecutionFinished         += new EventHandler( Query_ExecutionFinished );
            query.BeforeExecutionFinished   += new EventHandler( Query_BeforeExecutionFinished );
            query.Tag = parent;
            query.RunQuery( _dexplorer.QueryThread, true, true );
        }

        protected virtual void LoadMembers( MemberReadOnlyCollection members, CustomTreeNode parent, ILevel level )
        {
            _endUpdate = false;
            
            // If a caller already has the tree updating, that caller ends the batch; otherwise one
            // begins here and _endUpdate records it.
            bool oldUpdateValue = _dexplorer.Tree.Updating;
            if( !oldUpdateValue )
            {
                _endUpdate = true;
                _dexplorer.Tree.BeginUpdate();
            }

            Image image = null;
            // The image comes from the level's dimension; with no level the members get no image.
            if( level != null )
                image = ISImages.GetMemberImageSmall( level.ParentDimension );

            for( int i = 0; i < members.Count; i++ )
                parent.Nodes.Add( new MemberNode( parent, members[i], image ));
        }

        private void Query_ExecutionFinished( object sender, EventArgs e )
        {
            QueryWrapBase query = sender as QueryWrapBase;
            CustomTreeNode parent = query.Tag as CustomTreeNode;

            // Removing with new delegate instances works because delegate equality compares the
            // target and the method.
            query.ExecutionFinished         -= new EventHandler( Query_ExecutionFinished );
            query.BeforeExecutionFinished   -= new EventHandler( Query_BeforeExecutionFinished );

            if( _callback != null )
                query.ExecutionFinished -= _callback;

            // An empty result hides the expansion arrow instead of expanding an empty node.
            if( parent.Nodes.IsEmpty )
                parent.ShowExpansionIndicator = false;
            else
                parent.Expand();

            if( _endUpdate )
            {
                // EndUpdate runs while the waiting indicator is set, and the indicator is released
                // afterwards.
                _dexplorer.Env.WaitingHandler.SetWaiting( true, true, true );
                _dexplorer.Tree.EndUpdate();
                _dexplorer.Env.WaitingHandler.ReleaseWaiting();
            }
        }

        private void Query_BeforeExecutionFinished( object sender, EventArgs e )
        {
            QueryWrapBase       query  = sender as QueryWrapBase;
            IMembersQueryWrap   mquery = sender as IMembersQueryWrap; 
            CustomTreeNode      parent = query.Tag as CustomTreeNode;

            // On an error or zero members the parent is cleared and gets a QueryError node only in
            // the error case, and LoadMembers is not called.
            if( mquery.InQueryErrorState || mquery.ResultMembers.Count == 0 )
            {
                parent.Nodes.Clear();

                if( query.InQueryErrorState )
                    parent.Nodes.Add( new QueryErrorNode( query.Result.ResultObj as Libraries.QuestionComposition.UalClient.QueryError ));

                return;
            }

            ILevel level = null;
            // All loaded members are treated as belonging to the first member's level.
            if( mquery.ResultMembers != null && mquery.ResultMembers.Count > 0 )
                level = mquery.ResultMembers[0].ParentLevel;

            LoadMembers( mquery.ResultMembers, parent, level );
        }
    }
}
