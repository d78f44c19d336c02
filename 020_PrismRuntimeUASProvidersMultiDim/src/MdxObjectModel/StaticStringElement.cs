using System;
using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// A literal text fragment that is placed into the MDX output exactly as given.
	/// </summary>
	public sealed class StaticStringElement : Element
	{
		#region Factory_Method
		/// <param name="str">The STR.</param>
		static public StaticStringElement Create(string str)
		{
			// The public way to create one. The constructor is internal.
			return new StaticStringElement(str,"StaticStringElement");
		}
		#endregion

		#region Constructors
		/// <param name="val">The val.</param>
		/// <param name="name">The name.</param>
		internal StaticStringElement(string val,string name):base()
		{
			this.val = val;
			this.Type = "StaticStringElement";
			this.Name = name;
		}

		#endregion
			
		
		string val;

		#region Intance_Methodes
		public string Value
		{
			get{ return val;}
			set { val = value;}
			
		}

		/// <summary>
		/// This methode creat a string represents this element and its children
		/// </summary>
		override public string StringValue()
		{
			   // No quoting or escaping is added. A null Value renders as null.
			   return this.Value;
		}

		/// <summary>
		/// Allow serialization to a StreamWriter object.
		/// </summary>
		/// <param name="writer">The writer.</param>
		override public void Serialize(StreamWriter writer)
		{
			StaticStringWriter SerializeObj = new StaticStringWriter(writer,this);
			SerializeObj.SerializeToStream();
		}

		/// <summary>
		/// Allow serialization to a string.
		/// </summary>
		override public string Serialize()
		{
			StaticStringWriter SerializeObj = new StaticStringWriter(this);
			return SerializeObj.Serialize();
		}
		
		#endregion
	}
}
