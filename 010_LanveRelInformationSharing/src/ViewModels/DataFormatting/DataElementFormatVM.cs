/*
 * Base for data-element format view models: it adds horizontal and vertical alignment editors to
 * the inherited format editing, loads them from a DataElementFormat in AttachModel and writes them
 * back in SaveCommand_Execute. Constructors that take a parent view model set it before attaching
 * the model, so the attach runs with the parent already known. Subclasses extend the same
 * attach-then-save cycle with their own fields.
 */
using System;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public abstract class DataElementFormatVM : ContinuousDoubleAndColorFormatVM
    {
        public DataElementFormatVM()
		{ }

		public DataElementFormatVM( VisualFormatCollectionVM parentViewModel )
            : this()
		{
            this.ParentViewModel = parentViewModel;
        }
	    public DataElementFormatVM( DataElementFormat model )
            : base( model )
		{ }
        /// <summary>
        /// Calls the parameterless base constructor, then attaches the model itself with
        /// attachOwningThread false.
        /// </summary>
        public DataElementFormatVM( DataElementFormat model, VisualFormatCollectionVM parentViewModel ) 
        {
            this.ParentViewModel = parentViewModel;
            AttachModel( model, false );
        }

		public DataElementFormatVM( DataElementFormat model, Environment env )
            : base( model, env )
		{ }

        /// <summary>
        /// Chains with a null model so the base sees only the environment; the real model is
        /// attached after ParentViewModel is set.
        /// </summary>
        public DataElementFormatVM( DataElementFormat model, Environment env, VisualFormatCollectionVM parentViewModel )
            : this( null, env )
        {
            this.ParentViewModel = parentViewModel;
            AttachModel( model, false );
        }

        private HorizontalAlignmentVM _horizontalAlignment;
        public HorizontalAlignmentVM HorizontalAlignmentViewModel
        {
            get
            {
                // Created on demand, so AttachModel can set its Alignment during construction
                // without a separate setup step.
                if( _horizontalAlignment == null )
                {
                    _horizontalAlignment = new HorizontalAlignmentVM();
                }
                return _horizontalAlignment;
            }
            set
            {
                this.UpdateOnChangeAndRaise( ref _horizontalAlignment, value, "HorizontalAlignment" );
            }
        }

        private VerticalAlignmentVM _verticalAlignment;
        public VerticalAlignmentVM VerticalAlignmentViewModel
        {
            get
            {
                if( _verticalAlignment == null )
                {
                    _verticalAlignment = new VerticalAlignmentVM();
                }
                return _verticalAlignment;
            }
            set
            {
                this.UpdateOnChangeAndRaise( ref _verticalAlignment, value, "VerticalAlignment" );
            }
        }

        public override void AttachModel( VisualFormat model, bool attachOwningThread )
        {
            // Re-attaching the current model returns here and keeps any unsaved alignment edits.
            if( this.Model == model )
                return;
            base.AttachModel( model, attachOwningThread );
            DataElementFormat mod = model as DataElementFormat;
            // Covers both a null model and any VisualFormat that is not a DataElementFormat; both
            // reset the editors to Top and Left.
            if( mod == null )
            {
                this.VerticalAlignmentViewModel.Alignment = VAlign.Top;
                this.HorizontalAlignmentViewModel.Alignment = HAlign.Left;
            }
            else
            {
                this.VerticalAlignmentViewModel.Alignment = mod.VerticalAlignment;
                this.HorizontalAlignmentViewModel.Alignment = mod.HorizontalAlignment;
            }
        }

        #region SaveCommand
        GenericCommand _saveCommand;
        public GenericCommand SaveCommand
        {
            get
            {
                if( _saveCommand == null )
                {
                    // Built once with no command hierarchy member, wiring this instance's
                    // overridable execute and can-execute methods.
                    _saveCommand = new GenericCommand( ( ICommandHierarchyMember )null, SaveCommand_Execute, SaveCommand_CanExecute );
                }
                return _saveCommand;
            }
        }

		public override bool  SaveCommand_CanExecute(object parameter)
		{
            return Model != null;
 		}

        public override object SaveCommand_Execute( object parameter )
        {
            // Base values are saved first, then the two alignments are copied from the editors
            // into the model.
            base.SaveCommand_Execute( null );
            ( Model as DataElementFormat ).HorizontalAlignment = HorizontalAlignmentViewModel.Alignment;
            ( Model as DataElementFormat ).VerticalAlignment = VerticalAlignmentViewModel.Alignment;

            return null;
        }
        #endregion
    }
}
