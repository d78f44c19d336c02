/*
 * Edits a MaskFormat whose mask is numeric: the user picks one of four mask view models in Masks,
 * and the selected one supplies the mask text and culture used to format fixed sample numbers for
 * preview. AttachModel picks the mask view model whose NumberStyle matches the model's mask and
 * loads it; SaveCommand_Execute saves that view model and stores its Mask back on the model. The
 * current selection is subscribed to, so edits of its MaskString refresh the preview.
 */
using System;
using System.Linq;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class NumericMaskFormatVM : MaskFormatVM<double>
    {
		#region Constructors

		public NumericMaskFormatVM()
		{ }

		public NumericMaskFormatVM( VisualFormatCollectionVM parentViewModel )
			: base( parentViewModel )
		{ }

		public NumericMaskFormatVM( MaskFormat model )
			: base( model )
		{ }

		public NumericMaskFormatVM( MaskFormat model, VisualFormatCollectionVM parentViewModel )
			: base( model, parentViewModel )
		{ }

		public NumericMaskFormatVM( MaskFormat model, Environment env )
			: base( model, env )
		{ }

		public NumericMaskFormatVM( MaskFormat model, Environment env, VisualFormatCollectionVM parentViewModel )
			: base( model, env, parentViewModel )
		{ }
	    #endregion

		public const double DEFAULT_VALUE = 1234.123;
		public const double DEFAULT_MINUS_VALUE = -1234.123;

		NumericMaskVM _numericMaskViewModel;

		#region Mask collection

		BindableCollection<NumericMaskVM> _masks;
		public BindableCollection<NumericMaskVM> Masks
		{
			get
			{
				if( _masks == null )
				{
					_masks = new BindableCollection<NumericMaskVM>()
					{
						new NumberMaskVM(),
						new CurrencyMaskVM(),						
						new PercentMaskVM(),
                        new CustomNumericMaskVM() 
					};
				}
				
				return _masks;
			}
		}
		#endregion

		#region Selected
		private NumericMaskVM _selected;
		public NumericMaskVM Selected
		{
			get { return _selected; }
			set
			{
				// Null is ignored, so once something is selected this setter offers no way back to
				// no selection.
				if( value == null )
					return;

				if( _selected == value )
					return;

				// Moves the PropertyChanged subscription from the old selection to the new one, so
				// only the current mask view model drives the preview.
				if( _selected != null && _selected != value )
					Unregister( _selected );

				_selected = value;
				Register( _selected );
				this.RaisePropertiesChanged( "Selected", "FormattedSampleValue" );
			}
		}
		#endregion

		#region NumericMask
		public NumericMask NumericMask
		{
			get
			{
				// Null when no MaskFormat model is attached or its Mask is not a NumericMask.
				if( Model is MaskFormat )
					return ( Model as MaskFormat ).Mask as NumericMask;

				return null;
			}
			private set
			{
				if( !( Model is MaskFormat ) )
					return;

				( Model as MaskFormat ).Mask = value;

			}
		}
		#endregion

		public override double SampleValue
		{
			get { return DEFAULT_VALUE; }
			set { }
		}

		public override double SampleSpecialValue
		{
			get { return DEFAULT_MINUS_VALUE; }
		}

		public override string FormattedSampleValue
		{
			get
			{
				if( Selected == null )
					return SampleValue.ToString();

				try
				{
					// For example, with mask text "N2" and an en-US culture, the sample 1234.123
					// shows as "1,234.12".
					return SampleValue.ToString( MaskString, Selected.SelectedCulture );
				}
				catch
				{
					// A mask string that cannot be applied is shown as typed instead of a
					// formatted number.
					return MaskString;
				}
			}
		}

		public override string FormattedSampleSpecialValue
		{
			get
			{
				if( Selected == null )
					return SampleSpecialValue.ToString();

				// Unlike FormattedSampleValue, this has no exception guard. It needs a valid
				// mask.
				return SampleSpecialValue.ToString( MaskString, Selected.SelectedCulture );
			}
		}

		public override string MaskString
		{
			get
			{
				if( Selected == null ) return string.Empty;

				return Selected.MaskString;
			}
		}



		public override void AttachModel( VisualFormat model, bool attachOwningThread )
		{
			base.AttachModel( model, attachOwningThread );
			// When there is no mask or no matching NumberStyle, the null is dropped by Selected's
			// setter and the previous selection stays; Set below then runs on that previous view
			// model.
			this.Selected = NumericMask == null ? null : Masks.FirstOrDefault( m => m.NumberStyle == NumericMask.NumberStyle );

			if( Selected != null )
				Selected.Set( NumericMask );
		}

		public override bool SaveCommand_CanExecute( object parameter )
		{
			return NumericMask != null && Selected != null;
		}

		/// <summary>
		/// Writes only the mask; base.SaveCommand_Execute is not called. The return value is read
		/// back from the model through NumericMask.
		/// </summary>
		public override object SaveCommand_Execute( object parameter )
		{
			Selected.Save();
			this.NumericMask = Selected.Mask;
			return NumericMask;
		}

		private void Register( NumericMaskVM vm )
		{
			vm.PropertyChanged += _selected_PropertyChanged;
		}

		private void Unregister( NumericMaskVM vm )
		{
			vm.PropertyChanged -= _selected_PropertyChanged;
		}

		private void _selected_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			// Only MaskString changes reach the preview; other property changes of the selection
			// are ignored.
			if( e.PropertyName == "MaskString" )
			{
				RaisePropertyChanged( "FormattedSampleValue" );
			}
		}
    }
}
