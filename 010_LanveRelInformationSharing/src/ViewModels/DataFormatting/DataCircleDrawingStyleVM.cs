/*
 * Holds one DataCircleDrawingStyle and offers it to bindings as a display string from Items, as
 * the enum, and as one boolean per style, all backed by the single _style field. Adding a style
 * means adding its text to Items and a case to both switches in Selected.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class DataCircleDrawingStyleVM : BindableObject
    {
        public DataCircleDrawingStyleVM() : base( ThreadContextType.Current ) { }

        public DataCircleDrawingStyleVM( DataCircleDrawingStyle style ) : this()
        {
            this.Style = style;
        }

		#region Items
        private BindableCollection<string> _items;
        public BindableCollection<string> Items
        {
            get
            {
                // Built on first read; its strings must equal the case labels in Selected's
                // setter.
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
                    case DataCircleDrawingStyle.Regular:
                        return "Regular";
                    case DataCircleDrawingStyle.Hollow:
                        return "Hollow";
                    // Values other than Regular and Hollow are displayed as "Regular".
                    default:
                        return "Regular";
                }
            }
            set
            {
                // Text outside Items leaves Style unchanged, and the notifications below are
                // raised regardless.
                switch( value )
                {
                    case "Regular":
                        this.Style = DataCircleDrawingStyle.Regular;
                        break;
                    case "Hollow":
                        this.Style = DataCircleDrawingStyle.Hollow;
                        break;
                }
                RaisePropertyChanged( "Selected" );
                RaisePropertyChanged( "Style" );
            }
        }
		#endregion

		#region Style
        private DataCircleDrawingStyle _style;
        public DataCircleDrawingStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                // Naming IsRegular, IsHollow and Selected here keeps bindings on those derived
                // views in step with Style.
                this.UpdateOnChangeAndRaise( ref _style, value, "Style", "IsRegular","IsHollow", "Selected" );
            }
        }
		#endregion


		#region IsRegular
		public bool IsRegular
		{
			get
			{
				return Style == DataCircleDrawingStyle.Regular;
			}
			set
			{
				Style = DataCircleDrawingStyle.Regular;
			}
		}
		#endregion

		#region IsHollow
		public bool IsHollow
		{
			get
			{
				return Style == DataCircleDrawingStyle.Hollow;
			}
			// Ignores the assigned bool; setting IsHollow to anything selects Hollow.
			set
			{
				Style = DataCircleDrawingStyle.Hollow;
			}
		}
		#endregion
    }
}
