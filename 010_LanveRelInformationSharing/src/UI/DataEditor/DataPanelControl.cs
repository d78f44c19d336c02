/*
 * A templated content control that accepts drops only while the pointer is over the template part
 * named PART_Items and the drag carries a DragData object. The check runs when the drag enters and
 * again on every drag-over; any drag that fails it gets no effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Dravovex;

// ReSharper disable RedundantOverridenMember

namespace LanveRel.InformationSharing.UI.DataEditor
{
    [TemplatePart( Name = "PART_Items", Type = typeof( ContentPresenter ) )]
    public class DataPanelControl : ContentControl
    {
        private ContentPresenter _items = null;

        static DataPanelControl()
        {
            // Makes the control use the theme style keyed by its own type, and that style supplies
            // the template that contains PART_Items.
            DefaultStyleKeyProperty.OverrideMetadata( typeof( DataPanelControl ), new FrameworkPropertyMetadata( typeof( DataPanelControl ) ) );
        }

        public DataPanelControl()
        {

        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template has no ContentPresenter by that name this is null, and every drag is
            // then refused.
            _items = GetTemplateChild( "PART_Items" ) as ContentPresenter;
        }

        protected override void OnDragEnter( DragEventArgs e )
        {
            base.OnDragEnter( e );

            // Entering the control's outer area is not enough; the pointer has to be over the
            // items presenter itself.
            if( _items == null || !MouseTools.IsOver( _items ) )
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            if( !e.Data.GetDataPresent( typeof( DragData ) ) )
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            object dataObject = e.Data.GetData( typeof( DragData ) );

            // GetDataPresent may succeed while GetData still gives something that is not a
            // DragData, so the actual object is checked too.
            if( !( dataObject is DragData ) )
            {
                e.Effects = DragDropEffects.None;
            }
        }

        protected override void OnDragLeave( DragEventArgs e )
        {
            base.OnDragLeave( e );

        }

        protected override void OnQueryContinueDrag( QueryContinueDragEventArgs e )
        {
            base.OnQueryContinueDrag( e );
        }

        protected override void OnDragOver( DragEventArgs e )
        {
            base.OnDragOver( e );

            // All the OnDragEnter checks run again here, because the pointer can leave the items
            // presenter after the drag has entered.
            if( _items == null || !MouseTools.IsOver( _items ) || !e.Data.GetDataPresent( typeof( DragData ) ) || !( e.Data.GetData( typeof( DragData ) ) is DragData ) )
            {
                e.Effects = DragDropEffects.None;
            }
        }

        protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
        {
            base.OnPropertyChanged( e );
            Console.WriteLine( e.Property + " " + e.NewValue );
        }
    }
}
