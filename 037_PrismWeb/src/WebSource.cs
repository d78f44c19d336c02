/*
 * Holds only a URL, which ToString shows. Reading or writing this source throws
 * NotSupportedException.
 */
using System.IO;
using System.Xml.Serialization;

namespace Prism.Web
{
	public class WebSource : Source
	{
		[XmlAttribute]
		public string URL { get; set; }

		protected override Stream OpenReadCore()
		{
			throw new System.NotSupportedException();
		}

        public override string ToString()
        {
            return URL;
        }
	}
}
