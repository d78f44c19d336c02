using System;
using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// An MDX tuple of members, rendered in parentheses.
	/// </summary>
	public sealed class Tuple : Element
	{
		
		ElementCollection elements;

        #region Constructors

		/// <summary>
		/// General Constructor
		/// </summary>
		/// <param name="name">The name.</param>
		internal Tuple(string name):base()
		{
			this.Name= name;
			this.Type="Tuple";
			elements = new ElementCollection();
			// Children are declared as members.
			elements.ElementsType = "Member";
		}

		/// <param name="name">The name.</param>
		/// <param name="parameters">The params.</param>
		internal Tuple(string name,ParameterCollection parameters):this(name){
			Parameters = parameters;
			Type = "Tuple";
		}
		
		
		/// <param name="name">The name.</param>
		/// <param name="owner">The owner.</param>
		internal Tuple(string name,Element owner):this(name){
			this.Owner = owner;
			Type = "Tuple";
		}

		public ElementCollection Elements
		{
			get{ return elements;}
			set 
			{ 
				if(value == null) 
					throw (new ArgumentNullException("elements cant be null"));
				elements = value;
			}
		}

		/// <summary>
		/// This methode creat a string represents this element and its children
		/// </summary>
		override public string StringValue()
		{
		    
		    // Example: members "[A]" and "[B]" give "([A], [B])". An empty tuple gives "()".
		    StringBuilder sb = new StringBuilder("(");
		    if(Elements.Count > 0)
		    {
		  	   sb.Append(Elements[0].StringValue());
		       for(int i=1;i<Elements.Count;i++)
		    	   sb.Append(", "+ Elements[i].StringValue());
		    }
		
		    sb.Append(")");
		    return sb.ToString();	
		}

		/// <summary>
		/// MDXs the builder.
		/// </summary>
		/// <param name="sb">The sb.</param>
		/// <param name="index">The index.</param>
		private StringBuilder MDXBuilder(StringBuilder sb,int index)
		{
		
		  // With zero elements, the check never matches, and Elements[0] then throws.
		  if(Elements.Count - index == 1){
          sb.Append(Elements[index].StringValue());
          return sb;
		  }   
          
          sb.Append(Elements[index].StringValue());
          sb.Append(", ");
          MDXBuilder(sb,index+1);
          return sb;
          
		}

		/// <summary>
		/// Allow serialization to a StreamWriter object.
		/// </summary>
		/// <param name="writer">The writer.</param>
		override public void Serialize(StreamWriter writer)
		{
			TupleWriter SerializeObj = new TupleWriter(writer,this);
			SerializeObj.SerializeToStream();
		}

		/// <summary>
		/// Allow serialization to a string.
		/// </summary>
		override public string Serialize()
		{
			TupleWriter SerializeObj = new TupleWriter(this);
			return SerializeObj.Serialize();
		}

		/// <summary>
		/// Inherited from IElement, Clones this instance.
		/// </summary>
		/// <returns>A new Element thats it has the same type structure of the original element
		/// and all its parameteres values is null.</returns>
		override public IElement ShallowClone()
		{
			// Members are shared with the source by reference, not copied.
			Tuple clone = new Tuple(Name);
         
             for (int parameters=0;parameters<Parameters.Count;parameters++){
                 Parameter p = new Parameter(Parameters[parameters].Name,Parameters[parameters].Type);
                 p.Optional = Parameters[parameters].Optional;
                 p.Structure = Parameters[parameters].Structure;
                 // A null Value is skipped, so the new Parameter keeps its constructor default.
                 if(Parameters[parameters].Value!= null)
			         p.Value = Parameters[parameters].Value;
                 clone.Parameters.Add(p);
             }
            for (int tags=0;tags<Tags.Count;tags++){
                 Tag t = new Tag(Tags[tags].Name);
                 t.Value = Tags[tags].Value;
                 clone.Tags.Add(t);
             }	
            
             for(int i=0;i<Elements.Count;i++)
             	   clone.Elements.Add(this.Elements[i]);
          
            clone.Name =  this.Name;
            clone.Expression = this.Expression;
            clone.Type = this.Type;
            clone.NumberOfParameters = this.NumberOfParameters;
            clone.NumberOfTags = this.NumberOfTags;
            clone.TypesExplorer = this.TypesExplorer;
              
            return clone;  
		}
			
		#endregion
	}
}
