/*
 * Holds the data for one widget item: a document type string, an appearance index into the
 * manifest's appearances, and a menu-visibility flag. The manifest is looked up once, from the
 * type given at construction.
 */
using System;

using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common.DragAndDrop;

namespace LanveRel.InformationSharing.Views.WidgetsView
{
	internal class LmntItem
	{
		string _type;
		int _appearance;
		private LmntManifest _manifest;

		internal LmntItem(string docType, int appearance)
		{
			_type = docType;
			_appearance = appearance;
			// _manifest is set only here; the Type setter later changes _type alone.
			_manifest = HierarchyFactory.GetManifest(_type);
		}
        private bool oShowInInsertWidgetMenu;

		public LmntManifest LmntManifest
		{
			get
			{
				return _manifest;
			}
		}
		/// <summary>
		/// Returns null when no manifest was found; otherwise it indexes Appearances with the
		/// current Appearance value.
		/// </summary>
		public LmntVisualManifest LmntVisualManifest
		{
			get
			{
				if(_manifest == null)return null;
				return _manifest.Appearances[_appearance];
			}
		}
		public int Appearance
		{
			get
			{
				return _appearance;
			}
			set
			{
				_appearance = value;
			}
		}

		/// <summary>
		/// Builds a new drag payload on each read, using the default size of the current appearance
		/// and the manifest's element.
		/// </summary>
		public ElementDragData DragData
		{
			get
			{
				if(_manifest == null)return null;
                return new ElementDragData(_manifest.Appearances[_appearance].DefaultSize,
                    _manifest.Element, _appearance, _manifest);
			}
		}
        public bool ShowInInsertWidgetMenu
        {
            get
            {
                return oShowInInsertWidgetMenu;
            }
            set
            {
                oShowInInsertWidgetMenu = value;
            }
        }
		public string Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}
	}
}
