/*
 * Holds one Orientation value and shows it to bindings as "Horizontal" or "Vertical" text, as the
 * enum, and as two booleans, all derived from _orientation. Supporting another orientation needs a
 * new Items entry and a case in both switches of Selected.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class OrientationVM : BindableObject
    {
        public OrientationVM() : base( ThreadContextType.Current ) { }

        public OrientationVM( Orientation orientation ) : this()
        {
            this.Orientation = orientation;
        }

		#region Items
        private BindableCollection<string> _items;
        public BindableCollection<string> Items
        {
            get
            {
                if( _items == null )
                {
                    _items = new BindableCollection<string>()
                    {
                        "Horizontal",
						"Vertical"                        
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
                // Orientation here is the property, while Orientation.Horizontal in the cases
                // resolves to the enum member, because C# allows a property to share its type's
                // name.
                switch( this.Orientation )
                {
                    case Orientation.Horizontal:
                        return "Horizontal";
                    case Orientation.Vertical:
                        return "Vertical";
                    // Any value other than the two named ones is displayed as "Horizontal".
                    default:
                        return "Horizontal";
                }
            }
            set
            {
                // An unrecognised string leaves Orientation unchanged while still raising both
                // notifications.
                switch( value )
                {
                    case "Horizontal":
                        this.Orientation = Orientation.Horizontal;
                        break;
                    case "Vertical":
                        this.Orientation = Orientation.Vertical;
                        break;
                }
                RaisePropertyChanged( "Selected" );
                RaisePropertyChanged( "Orientation" );
            }
        }
		#endregion

		#region Orientation
        private Orientation _orientation;
        public Orientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                // Naming IsHorizontal, IsVertical and Selected along with Orientation keeps every
                // derived binding current after one change.
                this.UpdateOnChangeAndRaise( ref _orientation, value, "Orientation", "IsHorizontal","IsVertical", "Selected" );
            }
        }
		#endregion


		#region IsHorizontal
		public bool IsHorizontal
		{
			get
			{
				return Orientation == Orientation.Horizontal;
			}
			set
			{
				Orientation = Orientation.Horizontal;
			}
		}
		#endregion

		#region IsVertical
		public bool IsVertical
		{
			get
			{
				return Orientation == Orientation.Vertical;
			}
			// Ignores the assigned bool; any assignment selects Vertical.
			set
			{
				Orientation = Orientation.Vertical;
			}
		}
		#endregion
    }
}
