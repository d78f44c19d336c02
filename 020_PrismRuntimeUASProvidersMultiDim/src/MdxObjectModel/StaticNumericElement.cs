using System;
using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// A numeric constant in an MDX expression.
	/// </summary>
	public sealed class StaticNumericElement : Element
	{
		#region Factory_Method
		/// <param name="numeric">The numeric.</param>
		static public StaticNumericElement Create(double numeric)
		{
			// The public way to create one. The constructor is internal.
			return new StaticNumericElement(numeric,"StaticNumericElement");
		}
		#endregion

		#region Constructors

			/// <param name="val">The val.</param>
			/// <param name="name">The name.</param>
			internal StaticNumericElement(double val,string name):base()
			{
				this.Name = name;	
				this.val = val;
				this.Type = "StaticNumericElement";
			}

		#endregion
			
		
		double val;

		#region Intance_Methodes
		public double Value
		{
			get{ return val;}
			set { val = value;}
			
		}

		/// <summary>
		/// This methode creat a string represents this element and its children
		/// </summary>
		override public string StringValue()
		{
			   // Uses the invariant culture, so the MDX text always has a decimal point.
			   // For example, 1.5 renders as "1.5".
			   return this.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Allow serialization to a StreamWriter object.
		/// </summary>
		/// <param name="writer">The writer.</param>
		override public void Serialize(StreamWriter writer)
		{
			StaticNumericWriter SerializeObj = new StaticNumericWriter(writer,this);
			SerializeObj.SerializeToStream();
		}

		/// <summary>
		/// Allow serialization to a string.
		/// </summary>
		override public string Serialize()
		{
			StaticNumericWriter SerializeObj = new StaticNumericWriter(this);
			return SerializeObj.Serialize();
		}

		#endregion

	}
}
