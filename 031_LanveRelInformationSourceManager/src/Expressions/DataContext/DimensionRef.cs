using System.Xml.Serialization;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
	/// <summary>
	/// representation of a datasource dimension, dimensions and their values are tied to their runtime environment, 
	/// use cases for this class are at editing functions which cannot be moved to a slicer/dimension (e.g. sorting functions), 
	/// variable declarations are also represented by a slicer when they are moved to the runtime environment
	/// </summary>
	public class DimensionRef<T> : DimensionRefBase
	{
		/// <summary>
		/// Holds the typed value; it is default(T) until Value is set, so a text dimension starts
		/// as null and a numeric one as 0.
		/// </summary>
		private T _value;

		/// <summary>
		/// required for serialization
		/// </summary>
		public DimensionRef()
		{
		}

		public DimensionRef(string name, string id)
			: base(name, id)
		{
		}

		#region UalRef

		/// <summary>
		/// Reports the generic argument, so NumericDimensionRef gives double, TextDimensionRef
		/// string and TimeDimensionRef DateTime.
		/// </summary>
		public override System.Type DataType
		{
			get
			{
				return typeof (T);
			}
		}

		#endregion

		#region IValuedMember

		/// <summary>
		/// the value of this dimension
		/// </summary>
		public override object Value
		{
			get
			{
				return _value;
			}
			set
			{
				// The cast throws InvalidCastException when the object is not a boxed T, e.g. an
				// int given to a double dimension; null throws for value types and is stored for
				// string.
				_value = (T) value;
			}
		}

		#endregion
	}

	/// <summary>
	/// Dimension reference wich uses a double value as value
	/// </summary>
	public class NumericDimensionRef : DimensionRef<double>
	{
		/// <summary>
		/// required for serialization
		/// </summary>
		public NumericDimensionRef()
		{
		}

		public NumericDimensionRef(string name, string id)
			: base(name, id)
		{
		}
	}

	/// <summary>
	/// Dimension reference wich uses a string value as value
	/// </summary>
	public class TextDimensionRef : DimensionRef<string>
	{
		/// <summary>
		/// required for serialization
		/// </summary>
		public TextDimensionRef()
		{
		}

		public TextDimensionRef(string name, string id)
			: base(name, id)
		{
		}
	}

	/// <summary>
	/// Dimension reference wich uses a date value as value
	/// </summary>
	public class TimeDimensionRef : DimensionRef<System.DateTime>
	{
		/// <summary>
		/// required for serialization
		/// </summary>
		public TimeDimensionRef()
		{
		}

		public TimeDimensionRef(string name, string id)
			: base(name, id)
		{
		}
	}
}
