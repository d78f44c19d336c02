/*
 * Wraps a dynamic dashboard record as an IDashboardModel, exposing its layout, its psmx value and
 * its widgets as ORMWidgetModel wrappers. The wrapper keeps its own widget list alongside the
 * widgets stored on the underlying record, and SetWidgets and AddWidgets update both.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
// (namespace LanveRel.InformationSharing.Documents.Layouts is declared nowhere and nothing from it is used) using LanveRel.InformationSharing.Documents.Layouts;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents.Widgets;

#endregion

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
    public class ORMDashboardModel : ORMSharedObjectModel, IDashboardModel
    {
        public ORMDashboardModel( dynamic model ) : base( (object)model )
        {
            type = "dashboard";
            _layout = new ORMCanvasLayoutModel( this );

            _widgets = new List<IWidgetModel>();

            // A record without widgets gets an empty list written onto the incoming model, and the
            // wrapper list stays empty.
            dynamic widgets = DynamicModel.widgets;
            if( widgets == null ) {
                model.widgets = new List<dynamic>();
                return;
            }

            _widgets.AddRange( ( (IEnumerable<dynamic>) widgets ).Select( w => new ORMWidgetModel( w ) ) );
        }

        internal void SetWidgets( IEnumerable<IWidgetModel> widgets  )
        {
            PrismNullArgumentException.VerifyNotNull( widgets, "widgets" );

            // Two separate copies are made, so later changes to the wrapper list alter neither the
            // stored list nor the caller's sequence.
            _widgets = new List<IWidgetModel>( widgets );
            UnderlyingModel.widgets = new List<IWidgetModel>( _widgets );
        }

        public string psmx
        {
			get { return DynamicModel.psmx; }
			set { DynamicModel.psmx = value; }
        }

        private ILayoutModel _layout;
        public ILayoutModel Layout
        {
			get { return _layout; }
        }

        private IList<IWidgetModel> _widgets;
        public IEnumerable<IWidgetModel> Widgets
        {
			get { return _widgets; }
        }

        public void AddWidget( IWidgetModel widget )
        {
            throw new NotImplementedException();
        }

        public void AddWidgets( IEnumerable<IWidgetModel> widgets )
        {
            PrismNullArgumentException.VerifyNotNull( widgets, "widgets" );
            _widgets.AddRange( widgets );

            // Union keeps each item once by default equality, so a widget already in the stored
            // list is not added to it again.
            UnderlyingModel.widgets = ((IEnumerable<dynamic>)DynamicModel.widgets).Union( widgets ).ToList();
        }
    }
}
