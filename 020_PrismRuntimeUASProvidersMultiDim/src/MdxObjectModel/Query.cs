using System;
using System.IO;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Text;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.MdxObjectModel
{
	/// <summary>
	/// A whole MDX SELECT statement made of WITH members and sets, axes, the cube name and an
	/// optional WHERE tuple.
	/// </summary>
	public sealed class Query : Element
	{

		/// <summary>
		/// Genneral constructor.
		/// </summary>
		/// <param name="name"></param>
		internal Query(string name):base()
		{
		    whereTuple = null;
			axes = new ElementCollection();
			calculatedMembers = new ElementCollection();
			namedSets = new ElementCollection();
			cubeName = "";
			this.Name = name;
		}


        /// <summary>
		/// Construct a Query from the axes, calculated members, named sets and cube name
		/// </summary>
		/// <param name="axes"></param>
		/// <param name="calculatedMembers"></param>
		/// <param name="namedSet"></param> 
		/// <param name="cubeName"></param>
		internal Query(ElementCollection axes, ElementCollection calculatedMembers, ElementCollection namedSet, string cubeName) 
		{
			// This constructor takes the given collections by reference and sets no Name. A null
			// argument is not checked here, unlike in the property setters.
			whereTuple = null;
			this.axes = axes;
			this.calculatedMembers = calculatedMembers;
			this.namedSets = namedSet;
			this.cubeName = cubeName;
		}

		/// <summary>
		/// Implementation of the public methode SwitchRowsColumns
		/// </summary>
		public void SwitchRowsColumns(){
			// Only a two-axis query is swapped. Moving axis 1 to index 0 exchanges rows and
			// columns. Any other count is left unchanged.
			if(Axes.Count == 2){
				IElement col = Axes[1];
			    Axes.Remove(1);
			    Axes.Insert(0,col);
			}
		}

		/// <summary>
		/// Sets the dimension properties.
		/// </summary>
		/// <param name="properties">The properties.</param>
		public void SetDimensionProperties(params string[] properties)
		{
			// A null or empty list leaves every axis tag untouched.
			if(properties == null || properties.Length ==0)
				return;
			StringBuilder sb = new StringBuilder();
			// Example: ("A","B") produces "PROPERTIES A, B". The same text is written to the
			// DimensionProperties tag of every axis.
			sb.Append("PROPERTIES ");
			sb.Append(properties[0]);

			for(int i=1;i<properties.Length;i++)
			{
                sb.Append(", ");
                sb.Append(properties[i]);
			}

			string strSet = sb.ToString();

			for(int i=0;i<Axes.Count;i++)
			{
				Axes[i].Tags["DimensionProperties"].Value = strSet;
			}
		}

		ElementCollection axes;
		ElementCollection calculatedMembers;
		ElementCollection namedSets;
		string cubeName;
		Tuple whereTuple;
		public ElementCollection Axes
		{
			get{return axes;}
			set
			{
				if(value == null) 
				   throw (new ArgumentNullException("axes cant be null"));
				axes = value;	
			}
		}
		public ElementCollection CalculatedMembers
		{ 		
			get { return calculatedMembers;	}
			set 
			{
				if(value == null) 
					throw (new ArgumentNullException("calculatedMembers cant be null"));
				calculatedMembers = value;	
			}
		}
		public ElementCollection NamedSets
		{
			get{ return namedSets;}
			set
			{
				if(value == null) 
					throw (new ArgumentNullException("NamedSet cant be null"));
				namedSets = value;		
			}
		}
		public Tuple WhereClauseTuple
		{
			get{ return whereTuple;}
			set{ 
				this.whereTuple = value;
				
			}
		}

		public string CubeName
		{
			get {return cubeName;}
			set 
			{
				 if(value == null)
				 	throw (new ArgumentNullException("CubeName cant be null"));
				 cubeName = value;     
			}
		
		}


		
		/// <summary>
		/// This methode creat a string represents this element and its children
		/// </summary>
		override public string StringValue()
		{
		  
		  
		  StringBuilder sb = new StringBuilder();
		  
		  // WITH is emitted once, and only if there is at least one calculated member or named
		  // set. Each definition is padded with spaces on both sides.
		  if(calculatedMembers.Count >0 || this.namedSets.Count >0)
		     sb.Append("WITH ");

		  if(calculatedMembers.Count >0)
		     for(int i=0;i<calculatedMembers.Count;i++)
               {
                    sb.Append(" ");
                    sb.Append(calculatedMembers[i].StringValue());
                    sb.Append(" ");
               }

		  if(namedSets.Count >0)
              for (int i=0;i<namedSets.Count;i++){
                  sb.Append(" ");
                  sb.Append(namedSets[i].StringValue());
                  sb.Append(" ");
			}

           
          sb.Append("SELECT ");
          // Axes are appended straight into sb, and the returned string is discarded. With no
          // axes, index 0 is out of range and the call throws.
          MDXBuilder(sb,0).ToString();
           
          // The cube name is wrapped in square brackets as it stands, with no escaping of ']'.
          sb.Append(" FROM [" + cubeName +"]");

          if(this.WhereClauseTuple != null)
             {
          	   sb.Append(" WHERE ");
          	   sb.Append(this.WhereClauseTuple.StringValue());
             }

          return sb.ToString();	

		}

		/// <summary>
		/// MDXs the builder.
		/// </summary>
		/// <param name="sb">The sb.</param>
		/// <param name="index">The index.</param>
		private StringBuilder MDXBuilder(StringBuilder sb,int index)
		{		  
		  // Recursion ends at the last axis. Every earlier axis is followed by ", ", so three axes
		  // render as " a,  b, c".
		  if(axes.Count - index == 1){
            sb.Append(this.axes[index].StringValue());
            return sb;
          }
          
          sb.Append(" "+ this.axes[index].StringValue());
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
			QueryWriter SerializeObj = new QueryWriter(writer,this);
			SerializeObj.SerializeToStream();
		}

		/// <summary>
		/// Allow serialization to a string.
		/// </summary>
		override public string Serialize()
		{
			QueryWriter SerializeObj = new QueryWriter(this);
			return SerializeObj.Serialize();
		}

		/// <summary>
		/// Inherited from IElement, Clones this instance.
		/// </summary>
		/// <returns>
		/// A new Element thats it has the same type structure of the original element
		/// and all its parameteres values is null.
		/// </returns>
		override public IElement ShallowClone()
		{
			 // The new query starts with empty collections from the name constructor. Axes,
			 // members and sets are then shared by reference, not copied.
			 Query clone = new Query(Name);
         
             for (int parameters=0;parameters<Parameters.Count;parameters++)
             {
                 Parameter p = new Parameter(Parameters[parameters].Name,Parameters[parameters].Type);
                 p.Optional = Parameters[parameters].Optional;
                 p.Structure = Parameters[parameters].Structure;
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
             
             for(int i=0;i<Axes.Count;i++)
             	  clone.Axes.Add(this.Axes[i]);
              for(int i=0;i<CalculatedMembers.Count;i++)
             	   clone.CalculatedMembers.Add(this.CalculatedMembers[i]);
		      for(int i=0;i<NamedSets.Count;i++)
             	   clone.NamedSets.Add(this.NamedSets[i]);
     
		    clone.Name =  this.Name;
            clone.Expression = this.Expression;
            clone.Type = this.Type;
            clone.NumberOfParameters = this.NumberOfParameters;
            clone.NumberOfTags = this.NumberOfTags;
            // CubeName and WhereClauseTuple are copied, the tuple shared by reference.
            clone.cubeName = this.cubeName;
            clone.whereTuple = this.whereTuple;
            clone.TypesExplorer = this.TypesExplorer;
              
            return clone;
		}
		
		
		
		
	}
}
