/*
 * Holds one HAlign value and presents it to bindings as a display string from Items, as the enum,
 * and as one boolean per alignment, all derived from _alignment. The display text and the enum
 * name differ for one value: "Middle" stands for HAlign.Center.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class HorizontalAlignmentVM : BindableObject
    {
        public HorizontalAlignmentVM() : base( ThreadContextType.Current ) { }

        public HorizontalAlignmentVM( HAlign alignment ) : this()
        {
            this.Alignment = alignment;
        }

		#region Items
        private BindableCollection<string> _items;
        public BindableCollection<string> Items
        {
            get
            {
                if( _items == null )
                {
                    // Display order is Left, Right, Middle, Stretch; the strings must match the
                    // setter's case labels.
                    _items = new BindableCollection<string>()
                    {
						"Left",
						"Right",
						"Middle",
						"Stretch"                        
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
                switch( this.Alignment )
                {
                    // Center is shown as "Middle", the only text that differs from its enum name.
                    case HAlign.Center:
                        return "Middle";
                    case HAlign.Left:
                        return "Left";
                    case HAlign.Right:
                        return "Right";
                    case HAlign.Stretch:
                        return "Stretch";
                    // Any HAlign value outside these four falls back to the text "Left".
                    default:
                        return "Left";
                }
            }
            set
            {
                // For example, "Middle" sets Alignment to HAlign.Center; an unmatched string
                // changes nothing but still raises both notifications.
                switch( value )
                {
                    case "Left":
                        this.Alignment = HAlign.Left;
                        break;
                    case "Right":
                        this.Alignment = HAlign.Right;
                        break;
                    case "Middle":
                        this.Alignment = HAlign.Center;
                        break;
                    case "Stretch":
                        this.Alignment = HAlign.Stretch;
                        break;
                }
                RaisePropertyChanged( "Selected" );
                RaisePropertyChanged( "Alignment" );
            }
        }
		#endregion

		#region Alignment
        private HAlign _alignment;
        public HAlign Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                // All four booleans and Selected are named, so a single change of _alignment
                // refreshes every bound view.
                this.UpdateOnChangeAndRaise( ref _alignment, value, "Alignment", "IsLeft","IsRight","IsStretch","IsCenter", "Selected" );
            }
        }
		#endregion


		#region IsLeft
		public bool IsLeft
		{
			get
			{
				// Reads the field directly, which gives the same result as reading Alignment.
				return _alignment == HAlign.Left;
			}
			// The assigned bool is ignored, so any assignment selects Left.
			set
			{
				Alignment = HAlign.Left;
			}
		}
		#endregion

		#region IsRight
		public bool IsRight
		{
			get
			{
				return _alignment == HAlign.Right;
			}
			set
			{
				Alignment = HAlign.Right;
			}
		}
		#endregion

		#region IsStretch
		public bool IsStretch
		{
			get
			{
				return _alignment == HAlign.Stretch;
			}
			set
			{
				Alignment = HAlign.Stretch;
			}
		}
		#endregion

		#region IsCenter
		public bool IsCenter
		{
			get
			{
				return _alignment == HAlign.Center;
			}
			set
			{
				Alignment = HAlign.Center;
			}
		}
		#endregion
    }
}
