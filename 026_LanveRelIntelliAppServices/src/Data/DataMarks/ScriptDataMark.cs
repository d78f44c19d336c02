/*
 * Evaluates the mark's expression as a script through one static ScriptCompiler. A float, double,
 * byte, short, int or long result becomes a numeric IntelliValue, a string becomes a text
 * IntelliValue, and anything else yields null.
 */
using System;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Scripting;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.AES.Host;
namespace LanveRel.IntelliAppServices.Data.DataMarks
{
	public class ScriptDataMark : DataMark
	{
		internal ScriptDataMark(DataPanelItem hostingItem, AssignablesPlaceholder underlyingPlaceholder, string expression) 
			: base(hostingItem, underlyingPlaceholder, expression)
		{
		}

		protected override IntelliValue TryResolveSourceValue()
		{
			object result = null;
			IntelliValue intelliValue = null;
			try
			{
				// A script exception is logged together with the expression and leaves result
				// null, so the method returns null instead of throwing.
				result = _compiler.Run(this.Expression, null);
			}
			catch (Exception exception1)
			{
				Logger.Instance.AppendException(exception1, "ScriptDataMark.Run", this.Expression);
			}
			// Other numeric types, such as decimal, uint or ulong, fall through to the unsupported
			// branch below and are only logged.
			if ((((result is float) || (result is double)) || ((result is byte) || (result is short))) || ((result is int) || (result is long)))
			{
				intelliValue = new IntelliValue(this.Host.Host.GetEnvironment(), IntelliValueType.Numeric, result);
			}
			else if (result is string)
			{
				intelliValue = new IntelliValue(this.Host.Host.GetEnvironment(), IntelliValueType.Text, result);
			}
			else if (result != null)
			{
				Logger.Instance.Append("ScripDataMark.TryResolve", string.Format("Unsupported Script Result - {0}.", result.GetType()));
			}
			return intelliValue;
		}

		private static ScriptCompiler _compiler = new ScriptCompiler();
	}
}
