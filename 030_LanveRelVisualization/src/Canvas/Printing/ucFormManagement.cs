using System.Collections.Generic;
using System.Windows.Forms;

namespace LanveRel.Visualization.Canvas.Printing
{
	/// <summary>
	/// An invisible helper control of the print preview form: keeps extra named settings of the
	/// form (zoom, margins) that the preview writes and reads back.
	/// </summary>
	public class ucFormManagement : UserControl
	{
		private Dictionary<string, object> _extras;
		private string _namePrepend = string.Empty;

		/// <summary>
		/// Extra settings by name, or null while none was added.
		/// </summary>
		public Dictionary<string, object> Extras
		{
			get { return _extras; }
			set { _extras = value; }
		}

		/// <summary>
		/// Prefix of the names the settings are kept under.
		/// </summary>
		public string NamePrepend
		{
			get { return _namePrepend; }
			set { _namePrepend = value ?? string.Empty; }
		}

		/// <summary>
		/// Adds or replaces one extra setting.
		/// </summary>
		public void addExtra(string name, object value)
		{
			if (_extras == null)
				_extras = new Dictionary<string, object>();
			_extras[name] = value;
		}
	}
}
