/*
 * Wraps a constant number as a numeric expression and an assignable parameter value, storing ints
 * and doubles alike as a double. Implicit conversions go both ways, and the conversion to int
 * rounds. Cloning, ids, keys and expression text are all derived from that one double. Only
 * ValueIfNull can change after construction; everything else, including validity, is fixed.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using System.Xml;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.ObjectModel;
using System;

namespace Prism.Libraries.QuestionComposition.Data
{
	public class StaticNumber : IUalExpression, INumericExpression, IClrValueWrap, IAssignable
	{
		#region Fields (2)

		private readonly OwnerParameterReadOnlyCollection _OwnerParameters = new OwnerParameterReadOnlyCollection();
		private readonly WeakEvent<System.EventArgs> OnValidStateChangedEvent =
			new WeakEvent<System.EventArgs>("OnValidStateChanged");

		#endregion

		#region Constructors

		/// <summary>
		/// Holds the value for both constructors; an int is widened to double, so StaticNumber(2)
		/// and StaticNumber(2.0) cannot be told apart.
		/// </summary>
		private double _I;
		public static implicit operator StaticNumber(int i)
		{
			return new StaticNumber(i);
		}

		public static implicit operator StaticNumber(double i)
		{
			return new StaticNumber(i);
		}

		public static implicit operator int(StaticNumber sn)
		{
			// Convert.ToInt32 rounds to the nearest integer with ties going to even, so 2.5 gives
			// 2 and 3.5 gives 4; it throws OverflowException outside the Int32 range.
			return Convert.ToInt32(sn._I);
		}

		public static implicit operator double(StaticNumber sn)
		{
			return sn._I;
		}

		internal StaticNumber(int i)
		{
			this._I = Convert.ToDouble(i);
		}
		internal StaticNumber(double i)
		{
			this._I = i;
		}

		#endregion Constructors

		/// <summary>
		/// Every DeepClone overload ends here: the implicit double conversion builds a new instance
		/// carrying only the value, so the copy's ValueIfNull is null and keepID has no effect.
		/// </summary>
		private StaticNumber DeepClone() 
        { 
            return (this as StaticNumber)._I; 
        }

		#region INumericExpression Members

		/// <summary>
		/// Always reads false; assigned values are discarded.
		/// </summary>
		bool INumericExpression.WithinParenthesis
		{
			get { return false; }
			set { }
		}
		
		/// <summary>
		/// Backing store for ValueIfNull; it starts null.
		/// </summary>
		object valueIfNull;
		object INumericExpression.ValueIfNull
		{
			get
			{
				return this.valueIfNull;
			}
			set
			{
				this.valueIfNull = value;
			}
		}

		INumericExpression INumericExpression.DeepClone()
		{
			return this.DeepClone();
		}

        INumericExpression INumericExpression.DeepClone(bool keepID)
        {
			return this.DeepClone();
        }

		#endregion


		#region IParameterizable


		public override string ToString()
		{
			return this._I.ToString();
		}

		public object GetNativeValue()
		{
			return this._I;
		}

		public void Invalidate() { }

		public bool IsValid
		{
			get { return true; }
		}

		public event System.EventHandler OnValidStateChanged
		{
			add { this.OnValidStateChangedEvent.Add(value); }
			remove { this.OnValidStateChangedEvent.Remove(value); }
		}

		ParameterValueTypes IAssignable.GetValueType()
		{
			// The flags are combined with |, so the value matches both a plain number and a
			// numeric expression.
			return ParameterValueTypes.Number | ParameterValueTypes.NumericExpression;
		}

		#region IParameterized

		string IAssignable.UniqueID
		{
			// Uses double.ToString, which follows the current culture; 2.0 gives "2", so equal
			// values share an id.
			get { return this._I.ToString(); }
			set { throw new System.NotSupportedException(); }
		}

		string IAssignable.Name
		{
			get { return "StaticNumber"; }
		}

        #region Base-Generated

        IAssignable IAssignable.DeepClone()
        {
            return this.DeepClone();
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return this.DeepClone();
        }

		OwnerParameterReadOnlyCollection IAssignable.OwnerParameters
		{
			get { return this._OwnerParameters; }
		}

		#endregion

		#endregion

		#endregion

		#region ISerializable Members

		public string Serialize(SerializationContext context, SerializationType type)
		{
			var w = new StaticNumberWriter();
			return w.Write(this, context, type);
		}

		public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			var w = new StaticNumberWriter();
			w.Write(this, xtw, context, type);
		}
		#endregion ISerializable

		#region IDictionaryElement Members
		public object Key
		{
			get { return this._I.ToString(); }
		}
		#endregion IDictionaryElement

		public string ToFlatExpression()
		{
			return this._I.ToString();
		}

		public string ToExpression()
		{
			return this._I.ToString();
		}
	}
}
