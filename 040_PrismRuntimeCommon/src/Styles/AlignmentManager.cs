/*
 * Converts between the program's TextAlignment values, GDI+ StringFormat alignments and WinForms
 * ContentAlignment and HorizontalAlignment, and places an object inside a client rectangle. The
 * nine ContentAlignment values are treated as a three-by-three grid. The IsTop/IsMiddle/IsBottom
 * and IsLeft/IsCenter/IsRight predicates each test one axis, and the conversion methods combine
 * the two axes or replace one while keeping the other. Here TextAlignment carries either a row
 * (TopCenter, MiddleCenter, BottomCenter), a column (Left, Center, Right) or
 * StringAlignmentNotSet. All members are static and keep no state, so they can be called in any
 * order.
 */
using System;
using System.Reflection;

using Prism.Runtime.Base;

using Prism.Runtime.Common.Styles;

using System.Drawing;
using System.Windows.Forms;

namespace Prism.Runtime.Common.Styles
{
	[Obfuscation(Exclude=true,ApplyToMembers=true)]
	public class AlignmentManager
	{
		/// <summary>
		/// Protected, so only derived classes can create an instance.
		/// </summary>
		protected AlignmentManager()
		{
		}

		/// <summary>
		/// Maps only the vertical part of a TextAlignment to a StringAlignment for use as a line
		/// alignment. BottomCenter gives Far and TopCenter gives Near; Center, MiddleCenter, Left,
		/// Right and StringAlignmentNotSet all keep the Center default.
		/// </summary>
		public static StringAlignment TextAlignmentToStringAlignment(TextAlignment alignment)
		{
			StringAlignment ret = StringAlignment.Center;
			if (alignment.Equals(TextAlignment.BottomCenter))
			{
				ret = StringAlignment.Far;
			}
			else if(alignment.Equals(TextAlignment.Center))
			{
				ret = StringAlignment.Center;
			}
			else if(alignment.Equals(TextAlignment.TopCenter))
			{
				ret = StringAlignment.Near;
			}
			return ret;
		}

		/// <summary>
		/// In a StringFormat, LineAlignment holds the vertical position and Alignment the
		/// horizontal one. In left-to-right layout, Near means top or left and Far means bottom or
		/// right.
		/// </summary>
		public static bool IsBottom(StringFormat a)
		{
			return a.LineAlignment == StringAlignment.Far;
		}

		public static bool IsTop(StringFormat a)
		{
			return a.LineAlignment == StringAlignment.Near;
		}

		public static bool IsMiddle(StringFormat a)
		{
			return a.LineAlignment == StringAlignment.Center;
		}

		public static bool IsCenter(StringFormat a)
		{
			return a.Alignment == StringAlignment.Center;
		}

		public static bool IsLeft(StringFormat a)
		{
			return a.Alignment == StringAlignment.Near;
		}

		public static bool IsRight(StringFormat a)
		{
			return a.Alignment == StringAlignment.Far;
		}

		/// <summary>
		/// Each ContentAlignment overload compares against exactly three enum members. A value that
		/// is not one of the nine named positions, such as two flags combined, makes every
		/// predicate return false.
		/// </summary>
		public static bool IsBottom(ContentAlignment a)
		{
			return a == ContentAlignment.BottomCenter || a == ContentAlignment.BottomLeft || a == ContentAlignment.BottomRight;
		}

		public static bool IsTop(ContentAlignment a)
		{
			return a == ContentAlignment.TopCenter || a == ContentAlignment.TopLeft || a == ContentAlignment.TopRight;
		}

		public static bool IsMiddle(ContentAlignment a)
		{
			return a == ContentAlignment.MiddleCenter || a == ContentAlignment.MiddleLeft || a == ContentAlignment.MiddleRight;
		}

		public static bool IsCenter(ContentAlignment a)
		{
			return a == ContentAlignment.BottomCenter || a == ContentAlignment.MiddleCenter || a == ContentAlignment.TopCenter;
		}

		public static bool IsLeft(ContentAlignment a)
		{
			return a == ContentAlignment.BottomLeft || a == ContentAlignment.MiddleLeft || a == ContentAlignment.TopLeft;
		}

		public static bool IsRight(ContentAlignment a)
		{
			return a == ContentAlignment.BottomRight || a == ContentAlignment.MiddleRight || a == ContentAlignment.TopRight;
		}

		/// <summary>
		/// Checks the eight combinations that are not Middle plus Center, in turn. Middle plus
		/// Center, and any StringFormat matching none of the pairs, returns MiddleCenter. For
		/// example, LineAlignment Far with Alignment Near returns BottomLeft.
		/// </summary>
		public static ContentAlignment StringFormaToContentAlignment(StringFormat stringFormat)
		{
			if (IsBottom(stringFormat) && IsLeft(stringFormat))
			{
				return ContentAlignment.BottomLeft;
			}
			if (IsBottom(stringFormat) && IsRight(stringFormat))
			{
				return ContentAlignment.BottomRight;
			}
			if (IsBottom(stringFormat) && IsCenter(stringFormat))
			{
				return ContentAlignment.BottomCenter;
			}
			if (IsTop(stringFormat) && IsLeft(stringFormat))
			{
				return ContentAlignment.TopLeft;
			}
			if (IsTop(stringFormat) && IsRight(stringFormat))
			{
				return ContentAlignment.TopRight;
			}
			if (IsTop(stringFormat) && IsCenter(stringFormat))
			{
				return ContentAlignment.TopCenter;
			}
			if (IsMiddle(stringFormat) && IsLeft(stringFormat))
			{
				return ContentAlignment.MiddleLeft;
			}
			if (IsMiddle(stringFormat) && IsRight(stringFormat))
			{
				return ContentAlignment.MiddleRight;
			}
			return ContentAlignment.MiddleCenter;
		}

		/// <summary>
		/// Right gives Right and Center gives Center. Left, the row values such as TopCenter, and
		/// StringAlignmentNotSet all give Left.
		/// </summary>
		public static HorizontalAlignment GetHorizontalTextAlignment(TextAlignment textAlign)
		{
			var halign = HorizontalAlignment.Left;

			if (textAlign == TextAlignment.Right)
			{
				halign = HorizontalAlignment.Right;
			}
			else if (textAlign == TextAlignment.Center)
			{
				halign = HorizontalAlignment.Center;
			}

			return halign;
		}

		/// <summary>
		/// Extracts the column of a ContentAlignment: any Center position gives
		/// TextAlignment.Center, any Left gives Left and any Right gives Right. The three tests
		/// cannot overlap, so their order does not matter. A value outside the nine keeps
		/// StringAlignmentNotSet.
		/// </summary>
		public static TextAlignment GetHorizTextAlignment(ContentAlignment contentAlignment)
		{
			TextAlignment ret = TextAlignment.StringAlignmentNotSet;

			if (contentAlignment.Equals(ContentAlignment.BottomCenter) ||
				contentAlignment.Equals(ContentAlignment.MiddleCenter) ||
				contentAlignment.Equals(ContentAlignment.TopCenter))
			{
				ret = TextAlignment.Center;
			}

			if (contentAlignment.Equals(ContentAlignment.BottomLeft) ||
				contentAlignment.Equals(ContentAlignment.MiddleLeft) ||
				contentAlignment.Equals(ContentAlignment.TopLeft))
			{
				ret = TextAlignment.Left;
			}

			if (contentAlignment.Equals(ContentAlignment.BottomRight) ||
				contentAlignment.Equals(ContentAlignment.MiddleRight) ||
				contentAlignment.Equals(ContentAlignment.TopRight))
			{
				ret = TextAlignment.Right;
			}
			return ret;
		}

		/// <summary>
		/// Extracts the row the same way, returning MiddleCenter, TopCenter or BottomCenter. A
		/// value outside the nine returns StringAlignmentNotSet.
		/// </summary>
		public static TextAlignment GetVerticalTextAlignment(ContentAlignment contentAlignment)
		{
			TextAlignment ret = TextAlignment.StringAlignmentNotSet;

			if (contentAlignment.Equals(ContentAlignment.MiddleCenter) ||
				contentAlignment.Equals(ContentAlignment.MiddleLeft) ||
				contentAlignment.Equals(ContentAlignment.MiddleRight))
			{
				ret = TextAlignment.MiddleCenter;
			}

			if (contentAlignment.Equals(ContentAlignment.TopCenter) ||
				contentAlignment.Equals(ContentAlignment.TopLeft) ||
				contentAlignment.Equals(ContentAlignment.TopRight))
			{
				ret = TextAlignment.TopCenter;
			}

			if (contentAlignment.Equals(ContentAlignment.BottomCenter) ||
				contentAlignment.Equals(ContentAlignment.BottomLeft) ||
				contentAlignment.Equals(ContentAlignment.BottomRight))
			{
				ret = TextAlignment.BottomCenter;
			}
			return ret;
		}

		/// <summary>
		/// Replaces one axis of contentAlignment and keeps the other: BottomCenter, MiddleCenter
		/// and TopCenter set the row, while Left, Right and Center set the column. For example,
		/// MiddleLeft with BottomCenter gives BottomLeft, and TopCenter with Right gives TopRight.
		/// Any other textAlignment, such as StringAlignmentNotSet, or a contentAlignment outside
		/// the nine returns the MiddleCenter default.
		/// </summary>
		public static ContentAlignment ChangeTextAlignment(ContentAlignment contentAlignment, TextAlignment textAlignment)
		{
			ContentAlignment retour = ContentAlignment.MiddleCenter;
			if (textAlignment == TextAlignment.BottomCenter)
			{
				if (contentAlignment.Equals(ContentAlignment.MiddleCenter)
					|| contentAlignment.Equals(ContentAlignment.TopCenter) ||
					contentAlignment.Equals(ContentAlignment.BottomCenter))
				{
					retour = ContentAlignment.BottomCenter;
				}
				else if (contentAlignment.Equals(ContentAlignment.MiddleLeft) ||
					contentAlignment.Equals(ContentAlignment.TopLeft) ||
					contentAlignment.Equals(ContentAlignment.BottomLeft))
				{
					retour = ContentAlignment.BottomLeft;
				}
				else if (contentAlignment.Equals(ContentAlignment.MiddleRight) ||
					contentAlignment.Equals(ContentAlignment.TopRight) ||
					contentAlignment.Equals(ContentAlignment.BottomRight))
				{
					retour = ContentAlignment.BottomRight;
				}
			}
			else if (textAlignment == TextAlignment.MiddleCenter)
			{
				if (contentAlignment.Equals(ContentAlignment.TopCenter) ||
					contentAlignment.Equals(ContentAlignment.BottomCenter) ||
					contentAlignment.Equals(ContentAlignment.MiddleCenter))
				{
					retour = ContentAlignment.MiddleCenter;
				}
				else if (contentAlignment.Equals(ContentAlignment.TopLeft) ||
					contentAlignment.Equals(ContentAlignment.BottomLeft) ||
					contentAlignment.Equals(ContentAlignment.MiddleLeft))
				{
					retour = ContentAlignment.MiddleLeft;
				}
				else if (contentAlignment.Equals(ContentAlignment.TopRight) ||
					contentAlignment.Equals(ContentAlignment.BottomRight) ||
					contentAlignment.Equals(ContentAlignment.MiddleRight))
				{
					retour = ContentAlignment.MiddleRight;
				}
			}
			else if (textAlignment == TextAlignment.TopCenter)
			{
				if (contentAlignment.Equals(ContentAlignment.BottomCenter) ||
					contentAlignment.Equals(ContentAlignment.MiddleCenter) ||
					contentAlignment.Equals(ContentAlignment.TopCenter))
				{
					retour = ContentAlignment.TopCenter;
				}
				else if (contentAlignment.Equals(ContentAlignment.BottomLeft) ||
					contentAlignment.Equals(ContentAlignment.MiddleLeft) ||
					contentAlignment.Equals(ContentAlignment.TopLeft))
				{
					retour = ContentAlignment.TopLeft;
				}
				else if (contentAlignment.Equals(ContentAlignment.BottomRight) ||
					contentAlignment.Equals(ContentAlignment.MiddleRight) ||
					contentAlignment.Equals(ContentAlignment.TopRight))
				{
					retour = ContentAlignment.TopRight;
				}
			}
			else if (textAlignment == TextAlignment.Left)
			{
				if (contentAlignment.Equals(ContentAlignment.BottomRight) || 
					contentAlignment.Equals(ContentAlignment.BottomCenter) ||
					contentAlignment.Equals(ContentAlignment.BottomLeft))
				{
					retour = ContentAlignment.BottomLeft;
				}
				else if (contentAlignment.Equals(ContentAlignment.MiddleRight) ||
					contentAlignment.Equals(ContentAlignment.MiddleCenter) ||
					contentAlignment.Equals(ContentAlignment.MiddleLeft))
				{
					retour = ContentAlignment.MiddleLeft;
				}
				else if (contentAlignment.Equals(ContentAlignment.TopRight) ||
					contentAlignment.Equals(ContentAlignment.TopCenter) ||
					contentAlignment.Equals(ContentAlignment.TopLeft))
				{
					retour = ContentAlignment.TopLeft;
				}
			}
			else if (textAlignment == TextAlignment.Right)
			{
				if (contentAlignment.Equals(ContentAlignment.BottomLeft) ||
					contentAlignment.Equals(ContentAlignment.BottomRight) ||
					contentAlignment.Equals(ContentAlignment.BottomCenter))
				{
					retour = ContentAlignment.BottomRight;
				}
				else if (contentAlignment.Equals(ContentAlignment.MiddleLeft) ||
					contentAlignment.Equals(ContentAlignment.MiddleCenter) ||
					contentAlignment.Equals(ContentAlignment.MiddleRight))
				{
					retour = ContentAlignment.MiddleRight;
				}
				else if (contentAlignment.Equals(ContentAlignment.TopLeft) ||
					contentAlignment.Equals(ContentAlignment.TopCenter) ||
					contentAlignment.Equals(ContentAlignment.TopRight))
				{
					retour = ContentAlignment.TopRight;
				}
			}
			else if (textAlignment == TextAlignment.Center)
			{
				// Here TextAlignment.Center means the center column and keeps the row.
				// TextAlignmentToStringAlignment instead treats Center as the vertical center.
				if (contentAlignment.Equals(ContentAlignment.BottomLeft) ||
					contentAlignment.Equals(ContentAlignment.BottomCenter) ||
					contentAlignment.Equals(ContentAlignment.BottomRight))
				{
					retour = ContentAlignment.BottomCenter;
				}
				else if (contentAlignment.Equals(ContentAlignment.MiddleLeft) ||
					contentAlignment.Equals(ContentAlignment.MiddleRight) ||
					contentAlignment.Equals(ContentAlignment.MiddleCenter))
				{
					retour = ContentAlignment.MiddleCenter;
				}
				else if (contentAlignment.Equals(ContentAlignment.TopLeft) ||
					contentAlignment.Equals(ContentAlignment.TopRight) ||
					contentAlignment.Equals(ContentAlignment.TopCenter))
				{
					retour = ContentAlignment.TopCenter;
				}
			}
			return retour;
		}

		/// <summary>
		/// Returns the top-left point at which an objectWidth by objectHeight object sits inside
		/// the client rectangle for the given alignment. Example: a client at (10, 20) sized 100 by
		/// 50 and an object of 30 by 10. MiddleCenter gives Y = 20 + 25 - 5 = 40 and X = 10 + 50 -
		/// 15 = 45, while BottomRight gives (80, 60). An object larger than the client yields a
		/// point above or left of the client origin.
		/// </summary>
		public static PointF CalculateObjAlignment(ContentAlignment align, int clientLeft, int clientTop, int clientWidth, int clientHeight, float objectWidth, float objectHeight)
		{
			// Starting at the client origin means the Left columns need no further X assignment.
			var objPosition = new PointF(clientLeft, clientTop);

			// Row: Top keeps clientTop, and Bottom puts the object's bottom edge on the client's
			// bottom edge. Every other value, including ones outside the nine, is centered
			// vertically using float division.
			if (align == ContentAlignment.TopCenter ||
				align == ContentAlignment.TopLeft ||
				align == ContentAlignment.TopRight)
				objPosition.Y = clientTop;

			else if (align == ContentAlignment.BottomCenter ||
				align == ContentAlignment.BottomLeft ||
				align == ContentAlignment.BottomRight)
				objPosition.Y = clientTop + clientHeight - objectHeight;
			else
				objPosition.Y = clientTop + clientHeight / 2.0f - objectHeight / 2.0f;

			// Column: Center values are centered horizontally and Right values align the right
			// edges. Left and unmatched values keep X at clientLeft.
			if (align == ContentAlignment.BottomCenter ||
				align == ContentAlignment.MiddleCenter ||
				align == ContentAlignment.TopCenter)
				objPosition.X = clientLeft + clientWidth / 2.0f - objectWidth / 2.0f;

			else if (align == ContentAlignment.BottomRight ||
				align == ContentAlignment.MiddleRight ||
				align == ContentAlignment.TopRight)
				objPosition.X = clientLeft + clientWidth - objectWidth;

			return objPosition;
		}

	}
}
