/*
 * Adds four separate Border objects, one per side, to a Style; both constructors create them, so
 * the getters never return null, and since there are no setters a side is changed by mutating the
 * returned object.
 */
using LanveRel.GridServices.Appearance;

namespace LanveRel.GridServices
{
	/// <summary>
	/// Default styles are used when checkCell rules (references to specific members)
	/// </summary>
	public class DefaultStyle : Style
	{
		public DefaultStyle()
		{

			this.leftBorder = new Border();

			this.rightBorder = new Border();

			this.topBorder = new Border();

			this.bottomBorder = new Border();
		}

		public DefaultStyle(string key) : base(key)
		{

			this.leftBorder = new Border();

			this.rightBorder = new Border();

			this.topBorder = new Border();

			this.bottomBorder = new Border();

		}

		protected Border leftBorder;

		protected Border rightBorder;

		protected Border topBorder;

		protected Border bottomBorder;

		public Border LeftBorder
		{
			get
			{
				return this.leftBorder;
			}
		}

		public Border RightBorder
		{
			get
			{
				return this.rightBorder;
			}
		}

		public Border TopBorder
		{
			get
			{
				return this.topBorder;
			}
		}

		public Border BottomBorder
		{
			get
			{
				return this.bottomBorder;
			}
		}
	}
}
