/*
 * Style subtype with no members of its own beyond the two Style constructors.
 */
namespace LanveRel.GridServices
{
	public class LevelStyle : Style
	{
		public LevelStyle()
		{
		}

		public LevelStyle(string key) : base(key)
		{
		}
	}
}
