/*
 * Keeps the document-level attributes of a PrismDocument (author, last saver, version numbers,
 * page display flags and culture) and writes or reads them as XML attributes on the reader's or
 * writer's current element. A new instance takes its author from the OxygenLicense email and a
 * creation version of 4.5.1039. The reader constructor then replaces these defaults with
 * Deserialize. The page flag setters also update the matching state commands on the host.
 * LastSavedVersion is parsed from the stored string only when first read and is then cached, and
 * Serialize writes the running build's version and the thread culture instead of stored values.
 */
using System;
using System.Globalization;

using System.Security.Cryptography;

using System.Windows.Forms;
using System.Windows.Threading;
using LanveRel.IntelliAppServices;

using System.Xml;
using Prism.Runtime.Base;

using Prism.Runtime.Base.Exceptions;



using System.Threading;

namespace LanveRel.InformationSharing.Documents
{
    public class PrismDocumentAtts
    {
		internal const string _XmlShowPageMargins = "ShowPageMargins";
		internal const string _XmlShowPageBreaks = "ShowPageBreaks";
		internal const string _XmlAuthor = "author";
		internal const string _XmlRole = "rl";
		internal const string _XmlLastSavedBy = "lastsavedby";
		internal const string _XmlLastSavedVersion = "version";
		internal const string _XmlCulture = "culture";
        internal const string _XmlLastSavedByDistributor= "isbydist";
        internal const string _XmlLastSavedByUnauthenticated = "isunauth";

		private bool _showPageMargins;
		private bool _showPageBreaks;
		private string _author = string.Empty;
		private string _lastSavedByAccountId = string.Empty;
		private string _lastSavedBy = string.Empty;
		private string _lastSavedVersionString = string.Empty;
        private bool _lastSavedByDistributor = false;
        private bool _lastSavedByUnauthenticated = false;
		private Version _minRequiredVersion = new Version(1, 0, 0, 0);
		private CultureInfo _culture;
		private PrismDocument _host;
		private Version _lastSavedVersion;
		/// <summary>
		/// The Author setter turns a null or empty licence email into "Anonymous", so a fresh
		/// instance never has an empty author.
		/// </summary>
		internal PrismDocumentAtts(PrismDocument host)
		{
			_host = host;
			Author = OxygenLicense.Instance.Info.Email;
			CreationVersion = new Version("4.5.1039");
		}
		/// <summary>
		/// Deserialize runs after the chained constructor has set the defaults, so any attribute
		/// that is read overwrites a default.
		/// </summary>
		internal PrismDocumentAtts(PrismDocument host, XmlTextReader reader)
			: this(host)
		{
			Deserialize(reader);
		}
		public CultureInfo Culture
		{
			get
			{
				return _culture;
			}
		}

		public PrismDocument Host
		{
			get
			{
				return _host;
			}
			internal set
			{
				_host = value;
			}
		}

        public bool IsNoneSharedSerializationContext
        {
            get;
            internal set;
        }

		public bool ShowPageBreaks
		{
			get
			{
				return _showPageBreaks;
			}
			internal set
			{
				_showPageBreaks = value;

				// Without a host there is no command to update, so only the field changes.
				if (_host != null)
				{
					_host.UpdateStateCommand("PDoc_PageBreaksState", value);
				}
			}
		}

		public bool ShowPageMargins
		{
			get
			{
				return _showPageMargins;
			}
			internal set
			{
				_showPageMargins = value;

				if (_host != null)
				{
					_host.UpdateStateCommand("PDoc_PageMarginsVisiblity", value);
				}
			}
		}

		public string LastSavedVersionString
		{
			get
			{
				return _lastSavedVersionString;
			}
			internal set
			{
				// Clearing the cached Version makes the next LastSavedVersion read parse the new
				// string.
				_lastSavedVersion = null;
				_lastSavedVersionString = value;
			}
		}
		public Version LastSavedVersion
		{
			get
			{
				// Worked cases: "4.5.1039" gives 4.5.1039, an unparsable string such as "x" gives
				// 1.0.0 through the catch, and an empty or null string gives
				// CommonConstants.Version.
				if (_lastSavedVersion == null)
				{
					if (!string.IsNullOrEmpty(_lastSavedVersionString))
					{
						try
						{
							_lastSavedVersion = new Version(_lastSavedVersionString);
						}
						catch
						{
							_lastSavedVersion = new Version(1, 0, 0);
						}
					}
					else
					{
						_lastSavedVersion = new Version(CommonConstants.Version);
					}
				}
				return _lastSavedVersion;
			}
		}

		public Version MinRequiredVersion
		{
			get
			{
				return _minRequiredVersion;
			}
			internal set
			{
				if (value == null)
				{
					value = new Version(1, 0, 0, 0);
				}
				_minRequiredVersion = value;
			}
		}

		internal bool IsAuthor
		{
			get
			{
				return Author.Equals(OxygenLicense.Instance.Info.Email, StringComparison.OrdinalIgnoreCase);
			}
		}


        public Version CreationVersion { get; set; }

		public string Author
		{
			get
			{
				return _author;
			}
			internal set
			{
				if (string.IsNullOrEmpty(value))
				{
					value = "Anonymous";
				}
				_author = value;
			}
		}

		public string LastSavedByAccountId
		{
			get
			{
				return _lastSavedByAccountId;
			}
			internal set
			{
				_lastSavedByAccountId = value;
			}
		}

        public bool LastSavedByDistributor
        {
            get
            {
                return _lastSavedByDistributor;
            }
            internal set
            {
                _lastSavedByDistributor = value;
            }
        }
        public bool LastSavedByUnauthenticated
        {
            get
            {
                return _lastSavedByUnauthenticated;
            }
            internal set
            {
                _lastSavedByUnauthenticated = value;
            }
        }

		public string LastSavedBy
		{
			get
			{
				return _lastSavedBy;
			}
			internal set
			{
				_lastSavedBy = value;
			}
		}

		public void Serialize(XmlTextWriter writer)
		{
			PrismNullArgumentException.VerifyNotNull(writer, "writer");

            // The version written here is CommonConstants.Version of the build that saves, not
            // _lastSavedVersionString, so the file records the build that last saved it.
            writer.WriteAttributeString(PrismDocumentAtts._XmlAuthor, _author);

            writer.WriteAttributeString(PrismDocumentAtts._XmlLastSavedByDistributor, _lastSavedByDistributor ? "1" : "0");
            writer.WriteAttributeString(PrismDocumentAtts._XmlLastSavedBy, _lastSavedBy);
            writer.WriteAttributeString(PrismDocumentAtts._XmlLastSavedVersion, CommonConstants.Version);
            writer.WriteAttributeString(PrismDocumentAtts._XmlShowPageMargins, ShowPageMargins ? "1" : "0");
            writer.WriteAttributeString(PrismDocumentAtts._XmlShowPageBreaks, ShowPageBreaks ? "1" : "0");
            writer.WriteAttributeString(PrismDocumentAtts._XmlLastSavedByUnauthenticated, _lastSavedByUnauthenticated ? "1" : "0");
            writer.WriteAttributeString("AID", _lastSavedByAccountId);
            writer.WriteAttributeString("MinRequiredVersion", MinRequiredVersion.ToString());
            writer.WriteAttributeString("IsNoneSharedContext", IsNoneSharedSerializationContext ? "1" : "0");
            writer.WriteAttributeString("CV", CreationVersion.ToString());
			// The culture is taken at save time and also kept in _culture, so Culture matches what
			// was written.
			_culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			writer.WriteAttributeString(PrismDocumentAtts._XmlCulture, _culture.Name);
		}
		public void Deserialize(XmlTextReader reader)
		{
			PrismNullArgumentException.VerifyNotNull(reader, "reader");

			// These three fields are assigned directly from GetAttribute, so an absent attribute
			// leaves them null and bypasses the Author setter.
			_author = reader.GetAttribute(_XmlAuthor);
			_lastSavedBy = reader.GetAttribute(_XmlLastSavedBy);
			_lastSavedVersionString = reader.GetAttribute(_XmlLastSavedVersion);
			reader.MoveToAttribute(_XmlRole);

            // MoveToAttribute returns false when the attribute is absent, which leaves the
            // constructor's value (false) in place.
            if (reader.MoveToAttribute(_XmlLastSavedByDistributor))
            {
                _lastSavedByDistributor = reader.Value == "1";
            }
		
            if (reader.MoveToAttribute(_XmlLastSavedByUnauthenticated))
            {
                _lastSavedByUnauthenticated = reader.Value == "1";
            }
            if (reader.MoveToAttribute("AID"))
            {
                _lastSavedByAccountId = reader.Value;
            }

            if (reader.MoveToAttribute("MinRequiredVersion"))
            {
                _minRequiredVersion = new Version(reader.Value);
            }

            if (reader.MoveToAttribute("IsNoneSharedContext"))
            {
                IsNoneSharedSerializationContext = reader.Value == "1";
            }
            if (reader.MoveToAttribute("CV"))
            {
                CreationVersion = new Version(reader.Value);
            }
            
            //Backward compatibility
            else
            {
                CreationVersion = new Version(4, 0, 0, 0);
            } 


			// GetAttribute does not depend on where the earlier MoveToAttribute calls left the
			// reader, and an absent attribute gives null, which is not "1", so the flag is false.
			_showPageBreaks = reader.GetAttribute(_XmlShowPageBreaks) == "1";
			_showPageMargins = reader.GetAttribute(_XmlShowPageMargins) == "1";
			// The thread culture is used only when no culture attribute exists; otherwise the
			// stored name, such as "en-US", is turned back into a CultureInfo.
			_culture = Thread.CurrentThread.CurrentCulture;
			if (reader.MoveToAttribute(_XmlCulture))
			{
				_culture = new CultureInfo(reader.Value);
			}

		}

	}
}
