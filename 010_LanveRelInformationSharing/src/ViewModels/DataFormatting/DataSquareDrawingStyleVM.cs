/*
 * Keeps one DataSquareDrawingStyle and exposes it as Items-based display text, as the enum and as
 * IsRegular/IsHollow flags, with every view reading and writing the single _style field.
 * DataSquareFormatVM loads this value in AttachModel and reads it back on save.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class DataSquareDrawingStyleVM : BindableObject
    {
        public DataSquareDrawingStyleVM() : base( ThreadContextType.Current ) { }

        /// <summary>
        /// Assigns through the Style property so construction uses the same update path as later
        /// edits.
        /// </summary>
        public DataSquareDrawingStyleVM( DataSquareDrawingStyle style ) : this()
        {
            this.Style = style;
        }

		#region Items
        private BindableCollection<string> _items;
        public BindableCollection<string> Items
        {
            get
            {
                // Filled once on first access; the entries must equal the setter's case labels.
                if( _items == null )
                {
                    _items = new BindableCollection<string>()
                    {
                        "Regular",
                        "Hollow"                        
                    };
                }
                
                return _items;
            }
        }
		#endregion

		#region Selected
        public string Selected
        {
            get
            {
                switch( this.Style )
                {
                    case DataSquareDrawingStyle.Regular:
                        return "Regular";
                    case DataSquareDrawingStyle.Hollow:
                        return "Hollow";
                    // Enum values that are not named above are shown as "Regular".
                    default:
                        return "Regular";
                }
            }
            set
            {
                // For text not in Items, Style keeps its value; Selected and Style are announced
                // anyway.
                switch( value )
                {
                    case "Regular":
                        this.Style = DataSquareDrawingStyle.Regular;
                        break;
                    case "Hollow":
                        this.Style = DataSquareDrawingStyle.Hollow;
                        break;
                }
                RaisePropertyChanged( "Selected" );
                RaisePropertyChanged( "Style" );
            }
        }
		#endregion

		#region Style
        private DataSquareDrawingStyle _style;
        public DataSquareDrawingStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                // Listing the flags and Selected makes one style change refresh every view bound
                // to them.
                this.UpdateOnChangeAndRaise( ref _style, value, "Style", "IsRegular","IsHollow", "Selected" );
            }
        }
		#endregion


		#region IsRegular
		public bool IsRegular
		{
			get
			{
				return Style == DataSquareDrawingStyle.Regular;
			}
			set
			{
				Style = DataSquareDrawingStyle.Regular;
			}
		}
		#endregion

		#region IsHollow
		public bool IsHollow
		{
			get
			{
				return Style == DataSquareDrawingStyle.Hollow;
			}
			// The value is ignored; assigning IsHollow always picks Hollow.
			set
			{
				Style = DataSquareDrawingStyle.Hollow;
			}
		}
		#endregion
    }
}
