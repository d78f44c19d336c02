/*
 * A WinForms container that hosts a single member-selection popup and acts as that popup's host:
 * it passes the current selection, the data source document and the dimensions to leave out. It
 * must be built with the two-argument constructor, which creates the popup and places it as the
 * element. LoadData, or assigning MemberSelection, then stores the new state and asks the popup to
 * reload against it.
 */
namespace LanveRel.InformationSharing.Common.CommonControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
    using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.IntelliAppServices.Query;
    using LanveRel.Visualization.Canvas;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Environment = Prism.Runtime.AES.Host.Environment;

    public class DataPicker : ElementContainer, IMembersPopupHost
    {
        /// <summary>
        /// Set once in the constructor and handed to the popup through DatasourceDocument.
        /// </summary>
        private DataSourceDocument _dsdoc;
        /// <summary>
        /// Stays null until LoadData runs, so a MemberSelection assignment made before that reloads
        /// the popup with a null list.
        /// </summary>
        private List<IDimension> _dimsToExlude;
        /// <summary>
        /// Starts as an empty collection and is never null after construction, because the
        /// MemberSelection setter replaces null with an empty collection.
        /// </summary>
        private AssignableCollection _selection;

        #region Shared Code
        
        System.ComponentModel.IContainer components;


        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion Shared Code

        public DataPicker()
        {
            // Only the designer may use this constructor; at runtime it throws unless DesignMode
            // reports true.
            if( !DesignMode )
                throw new InvalidOperationException( "Cannot create DataPicker using parameterless construction in Runtime." );
        }

        public DataPicker( DataSourceDocument dsdoc, Environment env )
        {
            PrismNullArgumentException.VerifyNotNull( dsdoc, "dsdoc" );
            PrismNullArgumentException.VerifyNotNull( env, "env" );

            // The picker itself is passed twice as host arguments, so the popup reads its
            // selection, its custom members and its document back through this class's
            // IMembersPopupHost members.
            MeasuredValueMembersPopup popup = new MeasuredValueMembersPopup( new QueryThread(env), this, this, null, env, false );
            popup.MembersEditor.ShowFilterButton = true;

            // Once the popup is set as the element, the Element property can return it; the
            // methods below assume this has happened.
            SetElement( popup );
            _dsdoc = dsdoc;
            _selection = new AssignableCollection();
        }

        /// <summary>
        /// Replaces both the selection and the exclusion list, then reloads the popup once with the
        /// new exclusions.
        /// </summary>
        public void LoadData( AssignableCollection selection, List<IDimension> dimsToExlude )
        {
            _selection = selection;
            _dimsToExlude = dimsToExlude;

            Element.ReLoadPopup( dimsToExlude );
        }

        /// <summary>
        /// Returns null if the base element is not a MeasuredValueMembersPopup, for example before
        /// the constructor has set it.
        /// </summary>
        public MeasuredValueMembersPopup Element
        {
            get { return base.Element as MeasuredValueMembersPopup; }
        }

        #region IMembersPopupHost Implementation
		/// <summary><see cref="IMembersPopupHost.CanSelect"/></summary>
		public bool CanSelect( IAssignable assignable )
		{
			// No assignable is filtered out, so every member offered by the popup can be picked.
			return true;
		}

        public AssignableCollection MemberSelection
        {
            get{ return _selection; }
            set
            {
                if( value == null )
                    value = new AssignableCollection();

                _selection = value;
                // A new selection always triggers a reload, using the exclusion list stored by the
                // last LoadData call.
                Element.ReLoadPopup( _dimsToExlude );
            }
        }

        /// <summary>
        /// This host supplies no custom aggregates, sets or expressions for any dimension; these
        /// three members return null.
        /// </summary>
        public MemberCollection GetCustomAggs( IDimension dim )
        {
            return null;
        }

        public SetCollection GetCustomSets( IDimension dim )
        {
            return null;
        }

        public AssignableCollection GetCustomExpressions( IDimension dim )
        {
            return null;
        }

        public DataSourceDocument DatasourceDocument
        {
            get { return _dsdoc; }
        }
		#endregion IMembersPopupHost Implementation
	}
}
