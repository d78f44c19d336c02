/*
 * Builds default conditional, continuous, icon-pack and mask formats for a data member. Each
 * builder turns a formula template into an expression by putting the member's caption in place of
 * {0}, then binding it to the member's data source through GetDoubleExpression or
 * GetBooleanExpression. Colors are read from the shared Settings__Data__DataFormatting instance at
 * build time, so later setting changes do not alter formats already built. Builders that accept a
 * null member use an empty boolean expression instead, while the two expression helpers reject
 * null.
 */
using LanveRel.InformationSourceManager.Expressions;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using Color = System.Windows.Media.Color;

namespace LanveRel.InformationSourceManager.DataFormatting
{
	public class DataFormattingDefaults
	{
		/// <summary>
		/// Template for the first default condition; for a member captioned Sales it becomes
		/// "[Sales] &gt;= avg([Sales])".
		/// </summary>
		public const string DefaultConditionExpression_1 = "[{0}] >= avg([{0}])";

		public const string DefaultConditionExpression_2 = "";

		/// <summary>
		/// Icon-set templates for positive, zero and negative values, assigned in that order to the
		/// icon pack's first three conditions.
		/// </summary>
		public const string DefaultIconSetExpression_1 = "[{0}] > 0";

		public const string DefaultIconSetExpression_2 = "[{0}] = 0";

		public const string DefaultIconSetExpression_3 = "[{0}] < 0";

		public static ConditionalFormat GetDefaultMeasureExplicitFormatConditions(IMember a, IUALRefsProvider refsResolver)
		{
			return SetDefaultMeasureExplicitFormatConditions(new ConditionalFormat(), a, refsResolver);
		}

		/// <summary>
		/// Appends to the given format and returns that same instance, keeping any conditions it
		/// already has. A null member adds one condition with an empty expression; otherwise two
		/// conditions are added, colored with the first and fifth condition colors.
		/// </summary>
		public static ConditionalFormat SetDefaultMeasureExplicitFormatConditions(ConditionalFormat format, IMember a, IUALRefsProvider refsResolver)
		{
			var cdd = Settings__Data__DataFormatting.Instance;

			if (a == null)
			{
				format.Conditions.Add(GetDefaultMeasureExplicitFormatCondition(null, cdd.FirstConditionBackColor, DefaultConditionExpression_1, refsResolver));
				return format;
			}

			format.Conditions.Add(GetDefaultMeasureExplicitFormatCondition(a, cdd.FirstConditionBackColor, DefaultConditionExpression_1, refsResolver));
			format.Conditions.Add(GetDefaultMeasureExplicitFormatCondition(a, cdd.FifthConditionBackColor, DefaultConditionExpression_2, refsResolver));
			return format;
		}

		/// <summary>
		/// Same shape as SetDefaultMeasureExplicitFormatConditions, but each condition carries a
		/// GenericAttributeFormat for the background color rather than an ExplicitFormat.
		/// </summary>
		public static ConditionalFormat SetDefaultMeasureBackgroundColorConditions(ConditionalFormat format, IMember a, IUALRefsProvider refsResolver)
		{
			var cdd = Settings__Data__DataFormatting.Instance;

			if (a == null)
			{
				format.Conditions.Add(GetDefaultMeasureBackgroundColorFormatCondition(null, cdd.FirstConditionBackColor, DefaultConditionExpression_1, refsResolver));
				return format;
			}

			format.Conditions.Add(GetDefaultMeasureBackgroundColorFormatCondition(a, cdd.FirstConditionBackColor, DefaultConditionExpression_1, refsResolver));
			format.Conditions.Add(GetDefaultMeasureBackgroundColorFormatCondition(a, cdd.FifthConditionBackColor, DefaultConditionExpression_2, refsResolver));
			return format;
		}

		/// <exception cref="PrismNullArgumentException">a</exception>
		public static ContinuousDoubleFormat GetDefaultDoubleFormat(IMember a, IUALRefsProvider refsResolver)
		{
			var res = new ContinuousDoubleFormat();
			res.Expression = GetDoubleExpression(a, "[{0}]", refsResolver);
			// The value expression is the raw column, and the stops map the column minimum to 0
			// and the maximum to 1.
			SetDefaultStops(a, res.Stops, 0d, 1d, refsResolver);
			return res;
		}

		/// <summary>
		/// Appends exactly two stops, minimum first and maximum second. Each stop pairs an
		/// aggregate expression over the member's column with the supplied value; existing stops
		/// are not removed.
		/// </summary>
		protected static void SetDefaultStops<T>(IMember a, ContinuousFormatStops<T> stops, T min, T max, IUALRefsProvider refsResolver)
		{
			stops.Add(new ContinuousFormatStop<T>()
			{
				Expression = GetDoubleExpression(a, "Min([{0}])", refsResolver),
				Value = min
			});

			stops.Add(new ContinuousFormatStop<T>()
			{
				Expression = GetDoubleExpression(a, "Max([{0}])", refsResolver),
				Value = max
			});
		}

		/// <exception cref="PrismNullArgumentException"></exception>
		public static ContinuousColorFormat GetDefaultContinuousColorFormat(IMember a, IUALRefsProvider refsResolver)
		{
			var cf = new ContinuousColorFormat();
			cf.Expression = GetDoubleExpression(a, "[{0}]", refsResolver);
			{
				// The gradient runs from the MinValueColor setting at the column minimum to
				// MaxValueColor at the maximum.
				var fs = new ContinuousFormatStop<Color>();
				fs.Expression = GetDoubleExpression(a, "Min([{0}])", refsResolver);
				fs.Value = Settings__Data__DataFormatting.Instance.MinValueColor;
				var fsMax = new ContinuousFormatStop<Color>();
				fsMax.Expression = GetDoubleExpression(a, "Max([{0}])", refsResolver);
				fsMax.Value = Settings__Data__DataFormatting.Instance.MaxValueColor;
				cf.Stops.Add(fs);
				cf.Stops.Add(fsMax);
			}
			return cf;
		}

		public static ConditionalFormat GetDefaultIconPackFormat(IMember a, IUALRefsProvider refsResolver)
		{
			var ipf = new IconPackFormat();
			// Setting the name makes IconPackFormat resize Conditions to the named pack's icon
			// count. The three indexed assignments below therefore need that pack to be registered
			// with at least three icons.
			ipf.IconPackName = "3flags";
			ipf.Conditions[0].Expression = GetBooleanExpression(a, DefaultIconSetExpression_1, refsResolver);
			ipf.Conditions[1].Expression = GetBooleanExpression(a, DefaultIconSetExpression_2, refsResolver);
			ipf.Conditions[2].Expression = GetBooleanExpression(a, DefaultIconSetExpression_3, refsResolver);
			return ipf;
		}

		/// <summary>
		/// Wraps the background color in an ExplicitFormat and pairs it with the formatted
		/// condition expression.
		/// </summary>
		public static Condition GetDefaultMeasureExplicitFormatCondition(IMember a, Color bg, string formula, IUALRefsProvider refsResolver)
		{
			var format2 = new ExplicitFormat();
			format2.Properties.SetValue(StyleProperties.BackgroundColorProperty, bg);

			var condition = new Condition();
			condition.Format = format2;
			// A null member gets an empty expression, because GetBooleanExpression would throw on
			// null.
			if (a == null)
			{
				condition.Expression = UalColumnExpression<bool>.Empty();
			}
			else
			{
				condition.Expression = GetBooleanExpression(a, string.Format(formula, a.Caption), refsResolver);
			}

			return condition;
		}

		public static Condition GetDefaultMeasureBackgroundColorFormatCondition(IMember a, Color bg, string formula, IUALRefsProvider refsResolver)
		{
			var condition = new Condition();
			condition.Format = new GenericAttributeFormat<Color>(StyleProperties.BackgroundColorProperty, bg);
			if (a == null)
			{
				condition.Expression = UalColumnExpression<bool>.Empty();
			}
			else
			{
				condition.Expression = GetBooleanExpression(a, string.Format(formula, a.Caption), refsResolver);
			}
			return condition;
		}

		public static MaskFormat GetDefaultNumericMaskFormat()
		{
			var numericMask = new NumericMask();
			// The locale is fixed from the current culture when this runs, not when values are
			// formatted later.
			numericMask.LCID = System.Culture.Current.LCID;
			return new NumericMaskFormat(numericMask);
		}

		public static MaskFormat GetDefaultDatetimeMaskFormat()
		{
			return new DateTimeMaskFormat(new DateTimeMask { Culture = System.Culture.Current });
		}

		/// <exception cref="PrismNullArgumentException">a</exception>
		public static UalExpression GetDoubleExpression(IMember a, string formula, IUALRefsProvider refsResolver)
		{
			// Fails with PrismNullArgumentException before the caption is read.
			PrismNullArgumentException.VerifyNotNull(a, "a");
			var member = string.Format(formula, a.Caption);
			// The data source is looked up from the member itself, so the expression binds to
			// whichever source owns it; refsResolver is passed on for resolving references.
			return UalColumnExpression<double>.Create(member, DataSourceDocument.GetDatasource(a), refsResolver);
		}

		/// <exception cref="PrismNullArgumentException">a</exception>
		public static UalExpression GetBooleanExpression(IMember a, string formula, IUALRefsProvider refsResolver)
		{
			PrismNullArgumentException.VerifyNotNull(a, "a");
			var member = string.Format(formula, a.Caption);
			return UalColumnExpression<bool>.Create(member, DataSourceDocument.GetDatasource(a), refsResolver);
		}
	}
}
