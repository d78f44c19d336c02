/*
 * Keeps a process-wide table of images keyed by repository type string. It is seeded with a folder
 * image and a blank default, which GetImage returns for unregistered types.
 */
using System.Collections;
using System.Drawing;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources;


namespace LanveRel.RepositoryServices
{
	public class RepositoryImages
	{
		private static Hashtable _table;

		private const string _DefaultImageKey = "Rep.Default";
		private const string _FolderImageKey = "Rep.Folder";

		protected RepositoryImages()
    {
    }

		static RepositoryImages()
    {
			_table = new Hashtable();

			_table.Add(_FolderImageKey, ResourceExtractor.GetImage("InformationSharing.folder_small.png"));

			// Set default to a transparent 16x16 bitmap.
			_table.Add(_DefaultImageKey, new Bitmap(16, 16));
		}

		public static Image FolderImage
		{
			get { return GetImage(_FolderImageKey); }
		}

		public static void RegisterImage(string type, Image image)
    {
			if (null == type) throw Exceptions.NullReference("type");
			if (null == image) throw Exceptions.NullReference("image");

			// Indexer assignment replaces an existing entry, including Rep.Folder or Rep.Default.
			_table[type] = image;
		}

		public static Image GetImage(string type)
    {
			if (null == type) throw Exceptions.NullReference("type");

			// Example: GetImage("unknown") falls back to the transparent 16 by 16 bitmap.
			if (!_table.ContainsKey(type)) type = _DefaultImageKey;

			return _table[type] as Image;
		}
	}
}
