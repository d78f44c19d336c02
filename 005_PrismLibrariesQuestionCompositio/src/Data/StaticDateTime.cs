/*
 * Wraps a constant DateTime as an assignable expression value, converting implicitly to and from
 * DateTime and exposing the raw value through GetNativeValue. It is always valid and reports every
 * parameter value type. Its text forms all come from DateTime's default ToString, which follows
 * the current culture, and the expression forms wrap that text in single quotes. Serialization
 * goes through StaticStringWriter.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using System.Xml;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.ObjectModel;
using System;

namespace Prism.Libraries.QuestionComposition.Data
{
	public class StaticDateTime : IUalExpression, IClrValueWrap, IAssignable
	{
		#region Fields (2)

		private readonly OwnerParameterReadOnlyCollection _OwnerParameters = new OwnerParameterReadOnlyCollection();
		private readonly WeakEvent<System.EventArgs> OnValidStateChangedEvent =
			new WeakEvent<System.EventArgs>("OnValidStateChanged");

		#endregion

		#region Constructors

		private DateTime _Dt;
		public static implicit operator StaticDateTime(DateTime dt)
		{
			return new StaticDateTime(dt);
		}

		public static implicit operator DateTime(StaticDateTime stdt)
		{
			return stdt._Dt;
		}

		internal StaticDateTime(DateTime dt)
		{
			this._Dt = dt;
		}

		#endregion

		#region IParameterizable

		public override string ToString()
		{
			return this._Dt.ToString();
		}
		public object GetNativeValue()
		{
			return this._Dt;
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
			// Returns ParameterValueTypes.All rather than one specific type.
			return ParameterValueTypes.All;
		}

		#region IParameterized

		string IAssignable.UniqueID
		{
			// Derived from the date text, so two instances holding the same DateTime share an id;
			// the setter throws NotSupportedException.
			get { return this._Dt.ToString(); }
			set { throw new System.NotSupportedException(); }
		}

		string IAssignable.Name
		{
			get { return "StaticDateTime"; }
		}

        #region Base-Generated

        IAssignable IAssignable.DeepClone()
        {
            // A new instance with the same DateTime, made through the implicit conversion; keepID
            // is ignored.
            return (StaticDateTime)(this as StaticDateTime)._Dt;
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return (StaticDateTime)(this as StaticDateTime)._Dt;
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
			var w = new StaticStringWriter();
			return w.Write(this, context, type);
		}

		public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			var w = new StaticStringWriter();
			w.Write(this, xtw, context, type);
		}
		#endregion ISerializable

		#region IDictionaryElement Members
		public object Key
		{
			// Unlike UniqueID, the key is the DateTime value itself, not its text.
			get { return this._Dt; }
		}
		#endregion IDictionaryElement

		public string ToFlatExpression()
		{
			// String concatenation calls DateTime.ToString(), so the quoted text depends on the
			// current culture.
			return "'" + this._Dt + "'";
		}

		public string ToExpression()
		{
			return "'" + this._Dt + "'";
		}
	}
}
