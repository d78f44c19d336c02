/*
 * Declares a parameter: a named, owned slot that holds assignable values of the
 * ParameterValueTypes it supports. It raises events for assignment, unassignment and each change
 * to its value list, and ParameterValueTypes is a set of combinable flags.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
	public delegate void ParameterAssignmentEventHandler(Parameter sender, ParameterAssignmentEventArgs e);
	public delegate void ParameterEventHandler(Parameter sender, ParameterEventArgs e);
	public delegate void ParameterValueModifiedEventHandler(Parameter sender, ParameterValueModifiedEventArgs e);

	internal delegate bool TypeCompareMethod(object o);
	/// <summary>
	/// Works in the try style: it returns whether a replacement was made and hands the replacement
	/// back through the out parameter.
	/// </summary>
	internal delegate bool TypeReplaceMethod(IAssignable obj, out IAssignable replacementObj);

	[Flags]
	public enum ParameterValueTypes
	{
		Slicer = 1,
		MeasuredValue = 2,
		Member = 4,
		Level = 8,
		Dimension = 16,
		Measure = 32,
		Number = 128,
		String = 256,
		Set = 512,
		SetCreator = 1024,
		NumericExpression = 2048,
		StringExpression = 4096,
		SlicerExpression = 8192,
		MemberExpression = 16384,
		LevelExpression = 32768,
		DimensionExpression = 65536,
		BooleanExpression = 131072,
		MemberAttributeExpression = 262144,
		/// <summary>
		/// 524287 has every bit below Object set, so testing it against any flag from Slicer to
		/// MemberAttributeExpression succeeds.
		/// </summary>
		KPITextList = 524287,
		Object = 524288,
		Datetime = 1048576,
		/// <summary>
		/// All is int.MaxValue, which sets every bit except the sign bit.
		/// </summary>
		All = 2147483647,
		// Other names callers use.
		Double = Number,
		DateTime = Datetime,
		// a formula's numeric slot, which takes a function or a measure (DataMark defaults)
		Function = NumericExpression,
		// a multi-valued level parameter (a filter's Restrict To Levels)
		ILevelCollection = Level

	}


	public interface IParameter
	{
		string Name { get; }
		bool IsMultiValue { get; }
		IParameterized Owner { get; }
		ParameterValueTypes ValueType { get; }
		bool IsAssigned { get; }
		ParameterValue Value { get; }
		/// <summary>
		/// Because of params, a caller can pass one value or several in a single call.
		/// </summary>
		void Assign(params IAssignable[] value);
		void Unassign();
		ParameterValueTypes[] GetSupportedTypes();

		event ParameterAssignmentEventHandler OnParameterAssignedEvent;
		event ParameterEventHandler OnParameterUnassignedEvent;
		event ParameterValueModifiedEventHandler OnParameterValueInsertedTo;
		event ParameterValueModifiedEventHandler OnParameterValueRemovedFrom;
		event ParameterValueModifiedEventHandler OnParameterValueAppendedTo;
	}
}
