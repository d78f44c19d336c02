/*
 * Extends IUalDataReader with helpers that read measure values as nullable doubles. ReadMeasure
 * advances the reader one row and takes the last foreground member as the measure. It then hands
 * that member to ResolveDoubleValue, which turns the cell value into a number or falls back to the
 * measure's null value.
 */
using System;
using System.Windows;
using System.Globalization;

using LanveRel.IntelliAppServices.Data.Results;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Collections;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.DataFormatting;

namespace LanveRel.IntelliAppServices.Data
{
	public static class UalReaderExtensions
	{
		public static bool ReadMeasure(this IUalDataReader reader, out IMember measure, out double? value)
		{
			measure=(null);
			value=(default(double?));
			if (!reader.Read())
			{
				return false;
			}
			// With no foreground members the measure stays null, and the value is still resolved
			// but without a ValueIfNull fallback.
			if (reader.ForegroundMembers.Length > 0)
			{
				measure=(reader.ForegroundMembers[reader.ForegroundMembers.Length - 1]);
			}
			value=(reader.ResolveDoubleValue(measure));
			return true;
		}

		public static double? ResolveDoubleValue(this IUalDataReader reader, IMember measure)
		{
			double? result = new double?();
			if (reader.Value != null && reader.Value != DBNull.Value)
			{
				if (!(reader.Value is string))
				{
					result=Convert.ToDouble(reader.Value);
				}
				else
				{
					double parsed = 0.0;
					if (double.TryParse((string)reader.Value, NumberStyles.Any, CommonConstants.Serialization_Culture, out parsed))
					{
						result=(parsed);
					}
				}
			}
			else if (measure as CalculatedMember != null)
			{
				// An empty cell for a calculated member falls back to its ValueIfNull, if one is
				// set; for example, a ValueIfNull of 0 turns a missing cell into 0.0.
				object valueIfNull = ((CalculatedMember)measure).ValueIfNull;
				if (valueIfNull != null)
				{
					result=((double?)Convert.ToDouble(valueIfNull));
				}
			}
			return result;
		}
	}
}
