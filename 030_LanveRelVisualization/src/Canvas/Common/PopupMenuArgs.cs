using Prism.Runtime.Common.Menus;

namespace LanveRel.Visualization.Canvas.Common
{
	/// <summary>
	/// Summary description for PopupMenuArgs.
	/// </summary>
	public class PopupMenuArgs
	{
		private PrismCustomContextMenuItems _customMenu;
		private string                      _existingMenu;

		/// <summary>
		/// Both menus stay null until set.
		/// </summary>
		public PopupMenuArgs()
		{
		}

		public PopupMenuArgs(PrismCustomContextMenuItems customMenu)
		{
			_customMenu = customMenu;
		}
		/// <summary>
		/// The custom menu is stored by the chained constructor before the existing menu name is
		/// set.
		/// </summary>
		public PopupMenuArgs(PrismCustomContextMenuItems customMenu,string existintMenu)
			:
			this(customMenu)
		{
			_existingMenu = existintMenu;
		}
		// Gets or Sets the Existing Menu
		public string ExistingMenu
		{
			get{return _existingMenu;}
			set{_existingMenu = value;}
		}

		/// <summary>
		/// Custom menus to be added - gets or sets
		/// </summary>
		public PrismCustomContextMenuItems CustomMenu
		{
			get{return _customMenu;}
			set{_customMenu = value;}
		}
	}
}
