/*
 * Reads a file whose path may contain a placeholder for the web application's root folder, with
 * forward slashes converted to backslashes.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Serialization;

namespace Prism.Web
{
	/// <summary>
	/// Describes a resource that is found within the file system.
	/// </summary>
	public class FileSource : Source
	{
		public FileSource() { }

		public FileSource(string path)
		{
			Path = path;
		}

		public const string PrismWebFolderPlaceholder = "%prismweb%";
		static readonly int PrismWebFolderPlaceholderLength = PrismWebFolderPlaceholder.Length;

		string _path, _filesystemPath;

		string GetFileSystemPath()
		{
			if (string.IsNullOrEmpty(_path))
				return null;

			var sb = new StringBuilder();
			for (int index = 0; index < _path.Length; index++)
			{
				// For example, "%prismweb%/js/a.js" becomes AppDomainAppPath followed by
				// "js\a.js". The index jumps past the placeholder, and then the loop increment
				// also skips the next character, here the slash. The placeholder is only replaced
				// when at least one character follows it.
				if (_path[index] == '%' && index + PrismWebFolderPlaceholderLength < _path.Length && _path.Substring(index, PrismWebFolderPlaceholderLength).Equals(PrismWebFolderPlaceholder, System.StringComparison.OrdinalIgnoreCase))
				{
					sb.Append(HttpRuntime.AppDomainAppPath);
					index += PrismWebFolderPlaceholderLength;
				}
				else if (_path[index] == '/')
					sb.Append('\\');
				else
					sb.Append(_path[index]);
			}

			return sb.ToString();
		}

		[XmlAttribute]
		public string Path 
		{
			get { return _path; }
			// Changing Path clears the cached file system path so it is recomputed on the next
			// read.
			set 
			{
				_path = value;
				_filesystemPath = null;
			}
		}

		[XmlAttribute]
		public string FileSystemPath
		{
			get
			{
				if (_filesystemPath == null)
					_filesystemPath = GetFileSystemPath();
				return _filesystemPath;
			}
		}

		protected override Stream OpenReadCore()
		{
			// An empty path returns null, which makes the base OpenRead and WriteTo throw.
			if (string.IsNullOrEmpty(FileSystemPath))
				return null;
			return new FileStream(FileSystemPath, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		public override string ToString()
		{
			return Path;
		}
    }
}
