/*
 * Pairs a display name with a hidden value, so a list box shows the name through ToString while
 * the value can still be read back.
 */
namespace LanveRel.InformationSharing.Dialogs.Chart
{
	public class ListItem
	{
		private string oName = string.Empty;
		private string oValue = string.Empty;

		public ListItem(string name, string value)
		{
			oName = name;
			oValue = value;
		}

		internal string Name
		{
			get { return oName; }
		}

		internal string Value
		{
			get { return oValue; }
		}

		public override string ToString()
		{
			return oName;
		}
	}
}
