/*
 * Holds one DataBarDrawingStyle and exposes it to bindings three ways: as a display string chosen
 * from the fixed Items list, as the enum itself, and as one boolean per style. Every view reads or
 * writes the single _style field, so changing any one of them changes what the others report. The
 * text-to-enum mapping is written out separately in Selected's getter and setter, so a new style
 * needs a new Items entry plus a case in both switches.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    public class DataBarDrawingStyleVM : BindableObject
    {
        public DataBarDrawingStyleVM() : base( ThreadContextType.Current ) { }

        public DataBarDrawingStyleVM( DataBarDrawingStyle style ) : this()
        {
            this.Style = style;
        }

		#region Items
        private BindableCollection<string> _items;
        public BindableCollection<string> Items
        {
            get
            {
                // Created on first read and reused after that; the strings must match the cases in
                // Selected exactly, or choosing an item leaves Style unchanged.
                if( _items == null )
                {
                    _items = new BindableCollection<string>()
                    {
                        "Regular",
                        "Transparent Start",
						"Transparent End"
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
                    case DataBarDrawingStyle.Regular:
                        return "Regular";
                    case DataBarDrawingStyle.TransparentStart:
                        return "Transparent Start";
                    case DataBarDrawingStyle.TransparentEnd:
                        return "Transparent End";
                    // Any value outside the three named styles, such as an integer cast to the
                    // enum, is shown as "Regular".
                    default:
                        return "Regular";
                }
            }
            set
            {
                // An unknown string matches no case, so Style stays as it was, yet both
                // notifications below are still raised and bound controls re-read the current
                // text.
                switch( value )
                {
                    case "Regular":
                        this.Style = DataBarDrawingStyle.Regular;
                        break;
                    case "Transparent Start":
                        this.Style = DataBarDrawingStyle.TransparentStart;
                        break;
                    case "Transparent End":
                        this.Style = DataBarDrawingStyle.TransparentEnd;
                        break;
                }
                RaisePropertyChanged( "Selected" );
                RaisePropertyChanged( "Style" );
            }
        }
		#endregion

		#region Style
        private DataBarDrawingStyle _style;
        public DataBarDrawingStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                // Names the three booleans and Selected alongside Style, since all of them are
                // derived from this one field.
                this.UpdateOnChangeAndRaise( ref _style, value, "Style", "IsRegular", "IsTransparentEnd", "IsTransparentStart", "Selected" );
            }
        }
        #endregion


        #region IsRegular
        public bool IsRegular
        {
            get
            {
                return Style == DataBarDrawingStyle.Regular;
            }
            // The assigned bool is ignored: any assignment, even false, selects Regular.
            set
            {
                Style = DataBarDrawingStyle.Regular;
            }
        }
        #endregion

        #region IsTransparentEnd
        public bool IsTransparentEnd
        {
            get
            {
                return Style == DataBarDrawingStyle.TransparentEnd;
            }
            set
            {
                Style = DataBarDrawingStyle.TransparentEnd;
            }
        }
        #endregion

        #region IsTransparentStart
        public bool IsTransparentStart
        {
            get
            {
                return Style == DataBarDrawingStyle.TransparentStart;
            }
            set
            {
                Style = DataBarDrawingStyle.TransparentStart;
            }
        }
		#endregion
    }
}
