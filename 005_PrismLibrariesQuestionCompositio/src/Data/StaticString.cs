/*
 * Wraps a literal text value typed in the formula bar so it can be passed wherever an assignable,
 * validatable, serializable expression is expected, and converts implicitly to and from string.
 * The text itself serves as the value, the unique ID and the dictionary key, so two instances with
 * the same text share a key. Validation does nothing and always reports valid. Serialization is
 * handed off to StaticStringWriter.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Prism.Runtime.Base.ObjectModel;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// Strings defined by the user in the Formula Bar, and which
	/// must not be mistaken for database objects.
	/// </summary>
	public class StaticString : IAssignable, IValidatable, ISerializable, IUalExpression, IDictionaryElement
	{
		#region Constructors

		public static implicit operator StaticString(string s)
		{
			return new StaticString(s);
		}

		/// <summary>
		/// Returns the wrapped text unchanged. sts must not be null, because reading a member
		/// through a null reference throws.
		/// </summary>
		public static implicit operator string(StaticString sts)
		{
			return sts._S;
		}

		string _S;

        OwnerParameterReadOnlyCollection _OwnerParameters = new OwnerParameterReadOnlyCollection();

		WeakEvent<EventArgs> _onValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

		internal StaticString(string s)
		{
			this._S = s;
		}

		public override string ToString()
		{
			return _S;
		}

		#endregion
		#region ISelectable Members

		#region IParameterizable Members

		public object GetNativeValue()
		{
			return this._S;
		}

		// verbose in order to allow special handling in the future
		public void Invalidate()
		{
		}

		// verbose in order to allow special handling in the future
		public bool IsValid
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The weak-event holder is created on first add and set to null once the last handler is
		/// removed, so both accessors check for null first.
		/// </summary>
		event EventHandler IValidatable.OnValidStateChanged
		{
			add
			{
				if (_onValidStateChangedEvent == null)
					_onValidStateChangedEvent = new WeakEvent<EventArgs>("ValidStateChanged");
				_onValidStateChangedEvent.Add(value);
			}

			remove
			{
				if (_onValidStateChangedEvent == null)
					return;
				_onValidStateChangedEvent.Remove(value);
				if (_onValidStateChangedEvent.IsEmpty)
					_onValidStateChangedEvent = null;
			}
		}
		#endregion

		ParameterValueTypes IAssignable.GetValueType()
		{
			return ParameterValueTypes.String;	
		}
		string IAssignable.UniqueID
		{
			get
			{
				return _S;
			}
			// The ID comes from the text, so it cannot be reassigned.
			set
			{
				throw new NotSupportedException();
			}
		}

		string IAssignable.Name
		{
			get
			{
				return "StaticString";
			}
		}

        /// <summary>
        /// Converts to string and back to build a new instance with the same text. The copy starts
        /// with its own empty owner-parameter collection.
        /// </summary>
        IAssignable IAssignable.DeepClone()
		{
            StaticString sts = (string)this;
            return sts;
		}

        /// <summary>
        /// keepID has no effect, because the ID is always the text.
        /// </summary>
        IAssignable IAssignable.DeepClone(bool keepID)
		{
            StaticString sts = (string)this;
            return sts;
		}

        OwnerParameterReadOnlyCollection IAssignable.OwnerParameters
		{
			get { return _OwnerParameters; }
		}

		public string Serialize(SerializationContext context, SerializationType type)
		{
			StaticStringWriter sw = new StaticStringWriter();
			return sw.Write(this, context, type);
		}

		public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			StaticStringWriter sw = new StaticStringWriter();
			sw.Write(this, xtw, context, type);
		}
		#endregion
		#region IKeyedItem Members

		public object Key
		{
			get { return _S; }
		}

		#endregion
		#region IUalExpression Members

		/// <summary>
		/// Both expression forms wrap the text in single quotes, so abc becomes 'abc'.
		/// </summary>
		public string ToFlatExpression()
		{
			return "'" + this._S + "'";
		}

		public string ToExpression()
		{
			return "'" + this._S + "'";
		}

		#endregion
    }
}
