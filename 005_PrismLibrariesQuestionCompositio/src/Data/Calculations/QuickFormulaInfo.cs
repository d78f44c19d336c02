/*
 * Describes one named quick formula and turns it into a CalculatedMember for a dimension or level
 * and a measure that the caller supplies. Either GetCalculatedMember overload matches the stored
 * name in a string switch and calls the matching CalculatedMember factory. The two-argument
 * overload takes typed arguments and checks only for null. The params overload checks the argument
 * count and the runtime type of each argument, and builds its ArgumentException messages with the
 * two private helpers. The internal constructor sets the name, friendly name, description and
 * category once, properties expose them read-only, and Clone rebuilds an instance from those four
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;

namespace Prism.Libraries.QuestionComposition.Data.Calculations
{
	/// <summary>
	/// Represents a quick formula used by the query
	/// </summary>
	public class QuickFormulaInfo : ICloneable
	{
		/// <summary>
		///	List of dimensions defining calculation context
		/// </summary>
		DimensionReadOnlyCollection dimensions;

		/// <summary>
		/// Name of the function -- primary identifier of the function.
		/// </summary>
		string name;

		/// <summary>
		///  User friendly name of the function - typically to be displayed in the UI
		/// </summary>
		string friendlyName;

		/// <summary>
		/// Description of the funciton
		/// </summary>
		string description;

		/// <summary>
		/// Funciton category
		/// </summary>
		string category;

		/// <summary>
		/// Initializes a new instance of the <see cref="QuickFormulaInfo"/> class.
		/// </summary>
		/// <param name="name">Name of a funciton.</param>
		/// <param name="friendlyName">User friendly name of a function.</param>
		/// <param name="description">Description of a function.</param>
		/// <param name="category">Category of a function.</param>
		internal QuickFormulaInfo(string name, string friendlyName, string description, string category)
		{
			// The collection is created here and this class never reassigns the field, so
			// Dimensions returns the same instance for the object's whole lifetime. Clone does not
			// pass it on, so a clone gets the collection its own constructor creates instead.
			this.dimensions = new DimensionReadOnlyCollection();
			// The four strings are stored as given, with no null or empty check. A null name only
			// shows up later, when either GetCalculatedMember overload reaches its default branch
			// and throws InvalidOperationException.
			this.name = name;
			this.friendlyName = friendlyName;
			this.description = description;
			this.category = category;
		}

		/// <summary>
		/// Returns error message about bad paramer count.
		/// </summary>
		/// <param name="functionName">Name of a function.</param>
		/// <param name="actualCount">Actual parameter count.</param>
		/// <param name="expectedCount">Expected parameter count.</param>
		/// <returns>Error message.</returns>
		private static string WrongParameterCount(string functionName, int actualCount, int expectedCount)
		{
			// Worked example: WrongParameterCount("Sum", 0, 2) yields "Function 'Sum' expects 2
			// (Actual count: 0)." The expected count comes before the actual one, in the reverse
			// of the parameter order.
			return "Function '" + functionName + "' expects " + expectedCount.ToString() + " (Actual count: " + actualCount.ToString() + ").";
		}

		/// <summary>
		/// Returns error message about bad parameter type.
		/// </summary>
		/// <param name="functionName">Name of a function.</param>
		/// <param name="parameterOrdinal">Ordinal of parameter.</param>
		/// <param name="expectedType">Type expected for this parameter.</param>
		/// <returns>Error message.</returns>
		private static string WrongParameterType(string functionName, int parameterOrdinal, string expectedType)
		{
			// The ordinal is the zero-based array index the params overload is checking, so a
			// wrong measure in a two-argument call reports parameter '1'. expectedType is passed
			// as a namespace-qualified FullName, so the message names the full interface or class
			// path.
			return "Function '" + functionName + "' expects type '" + expectedType + "' for parameter '" + parameterOrdinal.ToString() + "'.";
		}


		/// <summary>
		/// Returns calculated memeber based on used function.
		/// </summary>
		/// <param name="dimension">Dimension containing level constraining calculation.</param>
		/// <param name="measure">Measure to be aggregated.</param>
		/// <returns>CalculatedMember as specified by registered function.</returns>
		public CalculatedMember GetCalculatedMember(IDimension dimension, IMember measure)
		{
			// Both arguments are checked before the switch. A null argument therefore raises
			// ArgumentNullException even when the name is unknown, and only non-null arguments
			// with an unmatched name reach the InvalidOperationException below.
			if (dimension == null)
			{
				throw new ArgumentNullException("dimension");
			}
			if (measure == null)
			{
				throw new ArgumentNullException("measure");
			}

			// Matching is an exact, case-sensitive comparison on the stored name. A null name
			// falls through to the default branch. This overload knows fewer names than the params
			// overload: "DiffParallel", "DiffParallelP", "SumRP" and
			// "AvgRP" are rejected here with InvalidOperationException, because each of them needs
			// an argument this signature cannot supply.
			switch (this.name)
			{
				// These first five names pass the dimension through as IDimension with no cast, so
				// any dimension implementation is accepted for them.
				case "Sum":
					return CalculatedMember.SumLastLevelNonEmpty(dimension, measure);

				case "Avg":
					return CalculatedMember.AvgLastLevelNonEmpty(dimension, measure);

				case "Min":
					return CalculatedMember.MinLastLevelNonEmpty(dimension, measure);

				case "Max":
					return CalculatedMember.MaxLastLevelNonEmpty(dimension, measure);

				case "Count":
					return CalculatedMember.CountLastLevelNonEmpty(dimension, measure);

				// From this case onward, most names cast the dimension to ITimeDimension. A
				// dimension that is not a time dimension fails with InvalidCastException at the
				// cast, before the factory is called.
				case "SumYTD":
					return CalculatedMember.SumYTD((ITimeDimension)dimension, measure);

				case "SumQTD":
					return CalculatedMember.SumQTD((ITimeDimension)dimension, measure);

				case "SumMTD":
					return CalculatedMember.SumMTD((ITimeDimension)dimension, measure);

				case "SumDTD":
					return CalculatedMember.SumDTD((ITimeDimension)dimension, measure);

				case "SumHTD":
					return CalculatedMember.SumHTD((ITimeDimension)dimension, measure);

				case "SumMNTD":
					return CalculatedMember.SumMNTD((ITimeDimension)dimension, measure);

				case "AvgYTD":
					return CalculatedMember.AvgYTD((ITimeDimension)dimension, measure);

				case "AvgQTD":
					return CalculatedMember.AvgQTD((ITimeDimension)dimension, measure);

				case "AvgMTD":
					return CalculatedMember.AvgMTD((ITimeDimension)dimension, measure);

				case "AvgDTD":
					return CalculatedMember.AvgDTD((ITimeDimension)dimension, measure);

				case "AvgHTD":
					return CalculatedMember.AvgHTD((ITimeDimension)dimension, measure);

				case "AvgMNTD":
					return CalculatedMember.AvgMNTD((ITimeDimension)dimension, measure);

				// The one- or two-letter suffixes select ContributionToYear, Quarter, Month, Day,
				// Hour and Minute in turn. "M" means month and "MN" means minute, the same pattern
				// the To-Date names use with MTD and MNTD.
				case "ContributionY":
					return CalculatedMember.ContributionToYear((ITimeDimension)dimension, measure);

				case "ContributionQ":
					return CalculatedMember.ContributionToQuarter((ITimeDimension)dimension, measure);

				case "ContributionM":
					return CalculatedMember.ContributionToMonth((ITimeDimension)dimension, measure);

				case "ContributionD":
					return CalculatedMember.ContributionToDay((ITimeDimension)dimension, measure);

				case "ContributionH":
					return CalculatedMember.ContributionToHour((ITimeDimension)dimension, measure);

				case "ContributionMN":
					return CalculatedMember.ContributionToMinute((ITimeDimension)dimension, measure);

				// Growth, DiffPrior and DiffPriorP compare against the previous period, and they
				// also need the time-dimension cast.
				case "Growth":
					return CalculatedMember.GrowthFromPreviousPeriod((ITimeDimension)dimension, measure);

				// ContributionToParent is the only case after the time-based ones that passes the
				// dimension uncast, so any IDimension works here.
				case "ContributionToParent":
					return CalculatedMember.ContributionToParent(dimension, measure);

				case "DiffPrior":
					return CalculatedMember.DifferenceFromPreviousPeriod((ITimeDimension)dimension, measure);

				case "DiffPriorP":
					return CalculatedMember.DifferenceFromPreviousPeriodPercent((ITimeDimension)dimension, measure);
				// String concatenation treats a null name as empty, so a null name produces the
				// message "Unknown function reference ''."
				default:
					{
						throw new InvalidOperationException("Unknown function reference '" + this.name + "'.");
					}
			}
		}

		/// <summary>
		/// Returns calculated memeber based on used function.
		/// </summary>
		/// <param name="parameters">Parameters collection mapped by implementation to expected needed ones.</param>
		/// <returns>CalculatedMember as specified by registered function.</returns>
		public CalculatedMember GetCalculatedMember(params IAssignable[] parameters)
		{

			// Replacing null with an empty array lets every case run its count check and report
			// "Actual count: 0" instead of dereferencing null. A call with no arguments also
			// arrives here as an empty array because of params.
			if (parameters == null)
			{
				parameters = new IAssignable[0];
			}

			// This switch uses the same exact, case-sensitive matching as the first overload, and
			// it accepts every name that overload accepts, plus the four three-argument names.
			switch (name)
			{
				case "Sum":
					// Each two-argument case checks in a fixed order: count first, then position
					// 0, then position 1. Only the first failure is reported, so a call whose
					// arguments are both wrong names only parameter '0'.
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						// A null element fails the is test. Nulls therefore surface as
						// ArgumentException with a wrong-type message, not as
						// ArgumentNullException as in the first overload.
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								// The is checks above have already succeeded, so these as
								// conversions cannot yield null here.
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.SumLastLevelNonEmpty(dimension, measure);
							}
						}
					}

				case "Avg":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.AvgLastLevelNonEmpty(dimension, measure);
							}
						}
					}

				case "Min":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.MinLastLevelNonEmpty(dimension, measure);
							}
						}
					}

				case "Max":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.MaxLastLevelNonEmpty(dimension, measure);
							}
						}
					}

				case "Count":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.CountLastLevelNonEmpty(dimension, measure);
							}
						}
					}

				// The time-based two-argument cases only test position 0 for IDimension. The cast
				// to ITimeDimension at the factory call still throws InvalidCastException for a
				// plain dimension, so those callers see that exception, not ArgumentException.
				case "SumYTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								// Worked example: "SumYTD" with a time dimension and a measure
								// passes both checks and calls SumYTD. The same call with the
								// arguments swapped stops at parameter '0', unless the measure
								// also implements IDimension.
								return CalculatedMember.SumYTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "SumQTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.SumQTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "SumMTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.SumMTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "SumDTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.SumDTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "SumHTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.SumHTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "SumMNTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.SumMNTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "AvgYTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.AvgYTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "AvgQTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.AvgQTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "AvgMTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.AvgMTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "AvgDTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.AvgDTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "AvgHTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.AvgHTD((ITimeDimension)dimension, measure);
							}
						}
					}

				case "AvgMNTD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.AvgMNTD((ITimeDimension)dimension, measure);
							}
						}
					}

				// The contribution cases use the same suffix mapping to time levels as the first
				// overload, and each needs the same time-dimension cast.
				case "ContributionY":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.ContributionToYear((ITimeDimension)dimension, measure);
							}
						}
					}

				case "ContributionQ":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.ContributionToQuarter((ITimeDimension)dimension, measure);
							}
						}
					}

				case "ContributionM":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.ContributionToMonth((ITimeDimension)dimension, measure);
							}
						}
					}

				case "ContributionD":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.ContributionToDay((ITimeDimension)dimension, measure);
							}
						}
					}

				case "ContributionH":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.ContributionToHour((ITimeDimension)dimension, measure);
							}
						}
					}

				case "ContributionMN":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.ContributionToMinute((ITimeDimension)dimension, measure);
							}
						}
					}

				case "Growth":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.GrowthFromPreviousPeriod((ITimeDimension)dimension, measure);
							}
						}
					}

				// As in the first overload, ContributionToParent skips the time cast and accepts
				// any IDimension in position 0.
				case "ContributionToParent":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.ContributionToParent(dimension, measure);
							}
						}
					}

				case "DiffPrior":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.DifferenceFromPreviousPeriod((ITimeDimension)dimension, measure);
							}
						}
					}

				case "DiffPriorP":
					if (parameters.Length != 2)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 2));
					}
					else
					{
						if (!(parameters[0] is IDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(IDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is IMember))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(IMember).FullName));
							}
							else
							{
								IDimension dimension = parameters[0] as IDimension;
								IMember measure = parameters[1] as IMember;
								return CalculatedMember.DifferenceFromPreviousPeriodPercent((ITimeDimension)dimension, measure);
							}
						}
					}

				// The parallel-period cases take three arguments: an ILevel (stored in a variable
				// named dimension), a StaticNumber offset, and the measure. They are checked in
				// that order.
				case "DiffParallel":
					if (parameters.Length != 3)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 3));
					}
					else
					{
						if (!(parameters[0] is ILevel))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(ILevel).FullName));
						}
						else
						{
							if (!(parameters[1] is StaticNumber))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(StaticNumber).FullName));
							}
							else
							{
								if (!(parameters[2] is IMember))
								{
									throw new ArgumentException(WrongParameterType(name, 2, typeof(IMember).FullName));
								}
								else
								{
									ILevel dimension = parameters[0] as ILevel;
									// The preceding is check guarantees this direct cast succeeds.
									StaticNumber offset = (StaticNumber)parameters[1];
									IMember measure = parameters[2] as IMember;
									// (int)offset relies on StaticNumber's explicit conversion to
									// int. Any limits on the offset value are left to that
									// conversion and to the factory, because nothing here checks
									// the range.
									return CalculatedMember.DifferenceFromParallelPeriod(dimension, (int)offset, measure);
								}
							}
						}
					}

				// DiffParallelP has the same checks and argument order as DiffParallel. The only
				// difference is that it calls the Percent variant of the factory.
				case "DiffParallelP":
					if (parameters.Length != 3)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 3));
					}
					else
					{
						if (!(parameters[0] is ILevel))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(ILevel).FullName));
						}
						else
						{
							if (!(parameters[1] is StaticNumber))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(StaticNumber).FullName));
							}
							else
							{
								if (!(parameters[2] is IMember))
								{
									throw new ArgumentException(WrongParameterType(name, 2, typeof(IMember).FullName));
								}
								else
								{
									ILevel dimension = parameters[0] as ILevel;
									StaticNumber offset = (StaticNumber)parameters[1];
									IMember measure = parameters[2] as IMember;
									return CalculatedMember.DifferenceFromParallelPeriodPercent(dimension, (int)offset, measure);
								}
							}
						}
					}

				// The rolling-period cases test position 0 for ITimeDimension directly. A plain
				// dimension is therefore reported as an ArgumentException naming ITimeDimension,
				// so no cast is needed and none can fail.
				case "SumRP":
					if (parameters.Length != 3)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 3));
					}
					else
					{
						if (!(parameters[0] is ITimeDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(ITimeDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is StaticNumber))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(StaticNumber).FullName));
							}
							else
							{
								if (!(parameters[2] is IMember))
								{
									throw new ArgumentException(WrongParameterType(name, 2, typeof(IMember).FullName));
								}
								else
								{
									ITimeDimension dimension = parameters[0] as ITimeDimension;
									StaticNumber offset = (StaticNumber)parameters[1];
									IMember measure = parameters[2] as IMember;
									// Worked example: "SumRP" with (timeDimension, a StaticNumber,
									// measure) calls RollingPeriodSum(timeDimension, that number
									// as int, measure). Putting the number last instead fails at
									// parameter '1', because a measure is not a StaticNumber.
									return CalculatedMember.RollingPeriodSum(dimension, (int)offset, measure);
								}
							}
						}
					}

				// AvgRP repeats the SumRP checks exactly and differs only in calling
				// RollingPeriodAvg.
				case "AvgRP":
					if (parameters.Length != 3)
					{
						throw new ArgumentException(WrongParameterCount(name, parameters.Length, 3));
					}
					else
					{
						if (!(parameters[0] is ITimeDimension))
						{
							throw new ArgumentException(WrongParameterType(name, 0, typeof(ITimeDimension).FullName));
						}
						else
						{
							if (!(parameters[1] is StaticNumber))
							{
								throw new ArgumentException(WrongParameterType(name, 1, typeof(StaticNumber).FullName));
							}
							else
							{
								if (!(parameters[2] is IMember))
								{
									throw new ArgumentException(WrongParameterType(name, 2, typeof(IMember).FullName));
								}
								else
								{
									ITimeDimension dimension = parameters[0] as ITimeDimension;
									StaticNumber offset = (StaticNumber)parameters[1];
									IMember measure = parameters[2] as IMember;
									return CalculatedMember.RollingPeriodAvg(dimension, (int)offset, measure);
								}
							}
						}
					}

				default:
					{
						// Reached for null and unmatched names, including ones that differ from a
						// known name only in letter case, because the matching is case-sensitive.
						throw new InvalidOperationException("Unknown function reference '" + name + "'.");
					}
			}
		}

		#region Properties

		/// <summary>
		/// Name of a function.
		/// </summary>
		public string Name
		{
			get
			{
				// This is the value both switches compare against. Set only by the constructor, it
				// stays fixed for the object's lifetime.
				return this.name;
			}
		}

		/// <summary>
		/// User friendly name of a function.
		/// </summary>
		public string FriendlyName
		{
			get
			{
				return this.friendlyName;
			}
		}

		/// <summary>
		///  Function description.
		/// </summary>
		public string Description
		{
			get
			{
				return this.description;
			}
		}

		/// <summary>
		/// Function category.
		/// </summary>
		public string Category
		{
			get
			{
				return this.category;
			}
		}

		/// <summary>
		/// Gets read-only collection of dimensions defining constraining calculation.
		/// </summary>
		public DimensionReadOnlyCollection Dimensions
		{
			get
			{
				// Returns the collection created in the constructor. Nothing in this class adds
				// dimensions to it, and there is no setter to replace it.
				return this.dimensions;
			}
		}

		#endregion Properties

		#region ICloneable Members

		/// <summary>
		/// Returns copy of the object.
		/// </summary>
		/// <returns>copy of the object.</returns>
		public QuickFormulaInfo Clone()
		{
			// The copy shares the four string references, which cannot change because strings are
			// immutable. The dimensions collection is not carried over; the copy gets the
			// collection its own constructor creates.
			return new QuickFormulaInfo(this.Name, this.FriendlyName, this.Description, this.Category);
		}

		/// <summary>
		/// Returns copy of the object.
		/// </summary>
		/// <returns>copy of the object.</returns>
		object ICloneable.Clone()
		{
			// The explicit ICloneable implementation forwards to the typed Clone, so both paths
			// build the copy the same way. Callers holding a QuickFormulaInfo get the typed return
			// without a cast.
			return this.Clone();

		}
		#endregion ICloneable Members
	}
}
