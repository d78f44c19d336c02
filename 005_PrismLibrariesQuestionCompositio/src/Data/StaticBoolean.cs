/*
 * Wraps a constant boolean so it can stand wherever a boolean expression or an assignable
 * parameter value is expected. Since the constructor is internal, code outside the assembly
 * obtains instances through the implicit conversion from bool, and converts back the same way. The
 * value is fixed, so the object always reports itself valid and Invalidate does nothing.
 * Expression and string forms are the bool's own text, True or False, and serialization is handed
 * to StaticBooleanWriter.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Serialization;
using System.Xml;
using Prism.Runtime.Common.Collections;
using IBooleanExpression = Prism.Libraries.QuestionComposition.Data.Calculations.IBooleanExpression;

namespace Prism.Libraries.QuestionComposition.Data
{
	public class StaticBoolean : IUalExpression, IBooleanExpression
	{
		#region Fields (2)

		private readonly OwnerParameterReadOnlyCollection _OwnerParameters = new OwnerParameterReadOnlyCollection();
		private readonly WeakEvent<System.EventArgs> OnValidStateChangedEvent =
			new WeakEvent<System.EventArgs>("OnValidStateChanged");

		#endregion

		#region Constructors

		/// <summary>
		/// The wrapped value, set only by the constructor.
		/// </summary>
		private bool _B;
		public static implicit operator StaticBoolean(bool b)
		{
			return new StaticBoolean(b);
		}

		public static implicit operator bool(StaticBoolean sn)
		{
			return sn._B;
		}

		internal StaticBoolean(bool b)
		{
			this._B = b;
		}

		#endregion

		#region IParameterizable

		public void Invalidate() { }

		public bool IsValid
		{
			get { return true; }
		}

		/// <summary>
		/// Handlers are held by the WeakEvent field rather than in a plain delegate.
		/// </summary>
		public event System.EventHandler OnValidStateChanged
		{
			add { this.OnValidStateChangedEvent.Add(value); }
			remove { this.OnValidStateChangedEvent.Remove(value); }
		}

		public ParameterValueTypes GetValueType()
		{
			return ParameterValueTypes.BooleanExpression;
		}

		#region IParameterized Members

		/// <summary>
		/// Returns the same constant for every instance, so the id does not tell instances apart;
		/// setting it throws NotSupportedException.
		/// </summary>
		string IAssignable.UniqueID
		{
			get
			{
				return "";
			}
			set
			{
				throw new System.NotSupportedException();
			}
		}

		string IAssignable.Name
		{
			get { return "StaticBoolean"; }
		}

        #region Base-Generated

        IAssignable IAssignable.DeepClone()
        {
            // Casting the field back through the implicit bool conversion yields a new instance
            // with the same value and its own new owner-parameter collection; keepID makes no
            // difference.
            return (StaticBoolean)(this as StaticBoolean)._B;
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return (StaticBoolean)(this as StaticBoolean)._B;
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
			var w = new StaticBooleanWriter();
			return w.Write(this, context, type);
		}

		public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
		{
			var w = new StaticBooleanWriter();
			w.Write(this, xtw, context, type);
		}
		#endregion ISerializable

		#region IDictionaryElement Members
		public object Key
		{
			get { return ""; }
		}
		#endregion IDictionaryElement

		#region IBooleanExpression Members

		public string ToFlatExpression()
		{
			return this._B.ToString();
		}

		public string ToExpression()
		{
			return this._B.ToString();
		}
		#endregion IBooleanExpression
		public override string ToString()
		{
			return this._B.ToString();
		}
	}
}
