using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;

namespace LanveRel.GridServices
{
	/// <summary>
	/// Default style for tables; its styles are not grouped.
	/// </summary>
	public class TableDefaultStyle: DefaultStyle
	{
		/// <summary>
		/// Table styles start ungrouped, unlike the Style default of grouped.
		/// </summary>
		public TableDefaultStyle() : base()
		{
			base.grouped = false;
		}
		public TableDefaultStyle(string key) : base(key)
		{
			base.grouped = false;
		}
	}
}
