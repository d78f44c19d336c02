using System;
using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// An MDX set of tuples, rendered in braces unless a fixed Expression is set.
	/// </summary>
	public sealed class Set : Element
	{
		
		/// <summary>
		/// elements
		/// </summary>
		ElementCollection elements;

		#region General_Fields

		/// <param name="name">The name.</param>
		internal Set(string name):base()
		{
			this.Name= name;
			this.Type = "Set";
			elements = new ElementCollection();
			// Children are declared as tuples. SetReader also casts each child to Tuple.
			elements.ElementsType = "Tuple";
		}

		/// <summary>
		/// Creates a set with the specified name and parameters.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="parameters">The params.</param>
		internal Set(string name,ParameterCollection parameters):this(name)
		{
			Parameters = parameters;
			Type = "Set";
		}
		
		
		/// <summary>
		/// Creates a set with the specified name and owner.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="owner">The owner.</param>
		internal Set(string name,Element owner):this(name)
		{
			Owner = owner;
			Type = "Set";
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
			// An empty Expression means the text is built from the children. Any other Expression
			// is rendered by the base class instead.
			if (this.Expression.Equals(""))
			{
				// Example: tuples "(a)" and "(b)" give "{(a), (b)}". An empty set gives "{}".
				StringBuilder sb = new StringBuilder("{");
				if (Elements.Count > 0)
				{
					sb.Append(Elements[0].StringValue());
					for (int i=1;i<Elements.Count;i++)
					{
						sb.Append(", "+Elements[i].StringValue());
					}
				}
				sb.Append("}");

				return sb.ToString();
			}
			else
				return base.StringValue();

		}

		/// <summary>
		/// MDXs the builder.
		/// </summary>
		/// <param name="sb">The sb.</param>
		/// <param name="index">The index.</param>
		private StringBuilder MDXBuilder(StringBuilder sb,int index){
        // An empty set appends nothing. This avoids indexing past the end, which the Query and
        // Tuple versions do not guard against.
        if (Elements.Count==0)
			return sb;
		if(Elements.Count - index == 1)
            sb.Append(Elements[index].StringValue());
        else {
			sb.Append (Elements[index].StringValue());
			sb.Append(", ");
			MDXBuilder(sb,index+1);
		}
        return sb;
	}

        #endregion

		#region SerializeReader

		/// <summary>
		/// Allow serialization to a StreamWriter object.
		/// </summary>
		/// <param name="writer">The writer.</param>
		override public void Serialize(StreamWriter writer)
		{
			SetWriter SerializeObj = new SetWriter(writer,this);
			SerializeObj.SerializeToStream();
		}

		/// <summary>
		/// Allow serialization to a string.
		/// </summary>
		override public string Serialize()
		{
			SetWriter SerializeObj = new SetWriter(this);
			return SerializeObj.Serialize();
		}
		

		#endregion
		/// <summary>
		/// Inherited from IElement, Clones this instance.
		/// </summary>
		/// <returns>A new Element thats it has the same type structure of the original element
		/// and all its parameteres values is null.</returns>
		override public IElement ShallowClone()
		{
			// The clone shares the child tuples by reference. Editing a tuple through either set
			// affects both.
			Set clone = new Set(Name);
     
             for (int parameters=0;parameters<Parameters.Count;parameters++)
             {
                Parameter p = new Parameter(Parameters[parameters].Name,Parameters[parameters].Type);
                p.Optional = Parameters[parameters].Optional;
                p.Structure = Parameters[parameters].Structure;
                // A null Value is skipped, so the clone's Parameter keeps its constructor default.
                if(Parameters[parameters].Value!= null)
			      p.Value = Parameters[parameters].Value;
                clone.Parameters.Add(p);
             }
             for (int tags=0;tags<Tags.Count;tags++)
             {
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



	}
}
