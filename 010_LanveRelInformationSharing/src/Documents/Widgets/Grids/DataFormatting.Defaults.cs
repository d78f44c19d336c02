/*
 * Builds default continuous formats for grid data bars, circles and squares from a member,
 * extending DataFormattingDefaults and reusing its expression, stop and double-format helpers.
 * Each format gets a colour part whose stops run between the configured minimum and maximum value
 * colours. The data bar gets its own size part with fixed stops. Circles and squares take their
 * size part from the inherited default double format. Numeric masks are passed straight through
 * from the base class.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Expressions;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Documents.Widgets.Grids
{
	internal class DataFromattingDefaults : DataFormattingDefaults
	{
		/// <summary>
		/// Builds the colour part first, then replaces the size part with one whose stops span 50.0
		/// / 1000.0 = 0.05 up to 0.5, both tied to the member through the "[{0}]" expression
		/// pattern.
		/// </summary>
		public static DataBarFormat GetDefaultDataBarFormat(IMember member, IUALRefsProvider refsResolver)
		{
			DataBarFormat dataBarFormat = new DataBarFormat();
			SetDefaultColor(member, dataBarFormat, refsResolver);
			ContinuousDoubleFormat continuousDoubleFormat = new ContinuousDoubleFormat();
			continuousDoubleFormat.Expression = GetDoubleExpression(member, "[{0}]", refsResolver);
			SetDefaultStops(member, continuousDoubleFormat.Stops, 50.0 / 1000.0, 0.5, refsResolver);
			dataBarFormat.Double = continuousDoubleFormat;
			return dataBarFormat;
		}

		private static void SetDefaultDouble(IMember memberSource, ContinuousDoubleAndColorFormat format, IUALRefsProvider refsResolver)
		{
			format.Double = GetDefaultDoubleFormat(memberSource, refsResolver);
		}

		public static DataCircleFormat GetDefaultDataCircleFormat(IMember member, IUALRefsProvider refsResolver)
		{
			// The new instance is filled in place and returned as the base type, so the cast back
			// to DataCircleFormat always holds.
			return (DataCircleFormat)GetDefaultFormat(member, new DataCircleFormat(), refsResolver);
		}

		public static DataSquareFormat GetDefaultDataSquareFormat(IMember member, IUALRefsProvider refsResolver)
		{
			return (DataSquareFormat)GetDefaultFormat(member, new DataSquareFormat(), refsResolver);
		}

		public static MaskFormat GetDefaultMaskFormat()
		{
			return GetDefaultNumericMaskFormat();
		}

		private static ContinuousDoubleAndColorFormat GetDefaultFormat(IMember member, ContinuousDoubleAndColorFormat format, IUALRefsProvider refsResolver)
		{
			SetDefaultDataFormat(member, format, refsResolver);
			return format;
		}

		/// <summary>
		/// Creates a new colour format on every call, so formats never share stop collections. Its
		/// stop endpoints come from the shared Settings__Data__DataFormatting instance at the
		/// moment of the call.
		/// </summary>
		private static void SetDefaultColor(IMember member, ContinuousDoubleAndColorFormat format, IUALRefsProvider refsResolver)
		{
            ContinuousColorFormat continuousColorFormat = new ContinuousColorFormat{Expression = GetDoubleExpression(member, "[{0}]", refsResolver)};
			SetDefaultStops(member, continuousColorFormat.Stops, Settings__Data__DataFormatting.Instance.MinValueColor, Settings__Data__DataFormatting.Instance.MaxValueColor, refsResolver);
			format.Color = continuousColorFormat;
		}

		/// <summary>
		/// Shared path for circles and squares: the colour part, then the inherited default double
		/// format as the size part.
		/// </summary>
		private static void SetDefaultDataFormat(IMember member, ContinuousDoubleAndColorFormat format, IUALRefsProvider refsResolver)
		{
			SetDefaultColor(member, format, refsResolver);
			SetDefaultDouble(member, format, refsResolver);
		}
	}
}
