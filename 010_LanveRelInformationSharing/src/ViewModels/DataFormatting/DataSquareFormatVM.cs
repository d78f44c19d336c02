/*
 * Square data-element format view model: on top of the alignment handling in DataElementFormatVM,
 * it loads a DataSquareDrawingStyle into a DataSquareDrawingStyleVM when a model is attached and
 * copies it back on save. The constructors only forward to the matching base constructors.
 */
using System;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class DataSquareFormatVM : DataElementFormatVM
    {
        #region Constructors

        public DataSquareFormatVM()
        { }

        public DataSquareFormatVM( VisualFormatCollectionVM parentViewModel )
            : base( parentViewModel )
        { }

        public DataSquareFormatVM( DataSquareFormat model )
            : base( model )
        { }

        public DataSquareFormatVM( DataSquareFormat model, VisualFormatCollectionVM parentViewModel )
            : base( model, parentViewModel )
        { }

        public DataSquareFormatVM( DataSquareFormat model, Environment env )
            : base( model, env )
        { }

        public DataSquareFormatVM( DataSquareFormat model, Environment env, VisualFormatCollectionVM parentViewModel )
            : base( model, env, parentViewModel )
        { }

        #endregion
        private DataSquareDrawingStyleVM _drawingStyleViewModel;
        public DataSquareDrawingStyleVM DrawingStyleViewModel
        {
            get
            {
                // Lazily created because the base constructors call the overridden AttachModel
                // before this class's constructor body runs.
                if( _drawingStyleViewModel == null )
                {
                    _drawingStyleViewModel = new DataSquareDrawingStyleVM();
                }
                return _drawingStyleViewModel;
            }
            set
            {
                this.UpdateOnChangeAndRaise( ref _drawingStyleViewModel, value, "DrawingStyleViewModel" );
            }
        }

        public override void AttachModel( VisualFormat model, bool attachOwningThread )
        {
            // The base returns early for an already attached model, but the lines below still run
            // and reload DrawingStyle, discarding an unsaved drawing-style choice.
            base.AttachModel( model, attachOwningThread );
            DataSquareFormat mod = model as DataSquareFormat;
            DrawingStyleViewModel.Style = mod == null ? DataSquareDrawingStyle.Regular : mod.DrawingStyle;
        }

        public override object SaveCommand_Execute( object parameter )
        {
            // Alignments are written by the base first; the drawing style follows.
            base.SaveCommand_Execute( null );
            ( Model as DataSquareFormat ).DrawingStyle = DrawingStyleViewModel.Style;
            return null;
        }
    }
}
