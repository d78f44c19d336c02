using System;
using System.Xml.Serialization;
using NQuery;
using NQuery.Runtime;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
	/// <summary>
	/// a placeholder for dynamic values such as parameters or <see cref="ISlicer"/>s
	/// </summary>
	/// <remarks>
	/// example: 
	/// a user defines the quantity [@quantity] as a placeholder, a defined functions threshold parameter can be set to this, making the threshold depend on runtime input
	/// behind the scenes the parameter [@quantity] will be expanded to a delcared variable in this expression, if calculated, <see cref="PlaceholderType"/> is set accordingly
	/// </remarks>
	public class PlaceholderRef : UalRefBase, IValuedMember
	{
		/// <summary>
		/// constant for default parameter naming
		/// </summary>
		public const string SELF = "Self";

		private object _value;
		private Type _type;

		/// <summary>
		/// required for serialization
		/// </summary>
		public PlaceholderRef()
		{
		}

		public PlaceholderRef(string name, Type dataType) : base(name)
		{
			PlaceholderType = dataType;
		}

		internal PlaceholderRef(PlaceholderBinding placeholderBinding) : this(placeholderBinding.Name, placeholderBinding.ReturnType)
		{
		}


		public ParameterValueTypes RequestedType
		{
			get
			{
				// Checks run in order and anything not string, numeric or DateTime, including an
				// unset null type, falls through to Boolean.
				if (DataType == typeof(string))
				{
					return ParameterValueTypes.String;
				}

				// Comes after the string check and before the DateTime check; only the first
				// matching branch decides the result.
				if (DataType.IsNumeric())
				{
					return ParameterValueTypes.Number;
				}

				if (DataType == typeof(DateTime))
				{
					return ParameterValueTypes.Datetime;
				}

				return ParameterValueTypes.BooleanExpression;
			}
		}

		[XmlAttribute]
		public Type PlaceholderType
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		#region UalRef

		public override Type DataType
		{
			get
			{
				// DataType is whatever PlaceholderType holds and is null when built by the
				// parameterless constructor.
				return _type;
			}
		}

		/// <summary>
		/// returns a string fitting of this member as a parameter
		/// </summary>
		public string AsParameter
		{
			get
			{
				// An empty or null name becomes the default, so a nameless placeholder yields
				// "[@Self]" and one named quantity yields "[@quantity]".
				return string.Format("[@{0}]", string.IsNullOrEmpty(Name) ? SELF : Name);
			}
		}

		/// <summary>
		/// A placeholder has no datasource column behind it, so it never resolves to an instance.
		/// </summary>
		public override IAssignable ResolveUalInstance(string dsdid)
		{
			return null;
		}

		#endregion

		#region IValuedMember

		public object Value
		{
			get
			{
				return _value;
			}
			// Stored without a type check, unlike DimensionRef, so the value need not match
			// PlaceholderType.
			set
			{
				_value = value;
			}
		}

		#endregion
	}
}
