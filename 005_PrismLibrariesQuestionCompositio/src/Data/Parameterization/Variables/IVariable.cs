/*
 * Declares a captioned, described variable that is itself assignable. It has a default value with
 * a HasDefaultValue flag and an input-widget key.
 */
using PrismData = Prism.Libraries.QuestionComposition.Data;
using PrismMetaData = Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization.Variables
{
	public interface IVariable : IAssignable
	{
		bool HasInputWidget { get; }
		string InputWidgetKey { get; set; }

		bool HasDefaultValue { get; }
		IAssignable DefaultValue { get; set; }

		/// <summary>
		/// Value is read-only; callers change it through SetValue and ClearValue, and IsSet reports
		/// whether a value is held.
		/// </summary>
		IAssignable Value { get; }
		bool IsSet { get; }

		string Caption { get; set; }

		string Description { get; set; }

		void SetValue(IAssignable val);
		void ClearValue();
		void CreateDefaultValue();
	}
}
