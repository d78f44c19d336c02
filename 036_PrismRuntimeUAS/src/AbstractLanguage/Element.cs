/*
 * Models a template element: an Expression string with "@" markers, named parameters whose values
 * are further elements, and tags, all expanded into text by StringValue. Assigning a Parameter's
 * Value links the child element to its owner and into GraphChildren, so parameter values form a
 * tree. FindParameter and the clone methods walk that tree recursively. Serialization goes through
 * ElementWriter, whose XML ElementReader turns back into an element. The three copy methods differ
 * in depth: Clone copies every nested value, ReferencesClone also collects copies of chosen
 * originals, and ShallowClone shares the nested values.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using Prism.Runtime.Common.Graphs;

namespace Prism.Runtime.UAS.AbstractLanguage
{
    public class Element : IElement,ISerialize,INode,ICloneable
    {
        private string name;
        private string expression;
        private string type;
        private int numberOfParameters;
        private ParameterCollection parameters;
        private IElement owner;
        private int ordinal;
        private int numberOfTags;
        private TagCollection tags;
        private string uniqueName;
        private TypesExplorer te;
        private ArrayList graphChildren;
        private bool visited;
        private NodeColors nodeColor;
        private object tag;
        protected ElementValidation validation;
        private ArrayList references;
        
        /// <summary>
        /// Each new element gets a fresh Guid string as UniqueName, which ElementCollection uses as
        /// its lookup key. Expression and Type are written to the fields directly, because the Type
        /// setter would throw on the empty string.
        /// </summary>
        public Element()
        {
            Guid gName=Guid.NewGuid();
            this.expression="";
            this.type="";
            this.numberOfParameters=0;
            this.Owner=null;
            Parameters=new ParameterCollection(this);            
            Tags=new TagCollection();
            this.UniqueName=gName.ToString();            
            graphChildren=new ArrayList();
            Tag=null;
            this.Validation=new ElementValidation(true);
            references=new ArrayList();
        }

        /// <summary>
        /// The given collection replaces the one the default constructor made, and the Parameters
        /// setter makes this element its Owner.
        /// </summary>
        public Element(ParameterCollection parameters):this()
        {
            Parameters=parameters;
        }

        #region IElement Members

        #region Properties

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {

                // Null is rejected but an empty name is accepted. Name starts out null until it is
                // set, which is why the clone methods check it.
                if (value == null)
                {
                    throw new ArgumentNullException("Name of Element cant be null");                
                }
                
                this.name=value;
            }

        }

        public string Expression
        {
            get
            {
                return this.expression;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Expression of Element cant be null");
                }
                this.expression=value;
            }
        }

        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Type of Element cant be null");
                }

                // Unlike Name, an empty Type is also rejected, so the "" the constructor stores
                // can be replaced but never set back.
                if (value == "")
                {
                    throw new ArgumentNullException("Type of Element cant be empty");
                }
                this.type=value;
            }
        }

        /// <summary>
        /// Kept apart from Parameters.Count. StringValue substitutes only the first
        /// NumberOfParameters entries of Parameters, and ElementReader parses parameters only when
        /// this value is above zero.
        /// </summary>
        public int NumberOfParameters
        {
            get
            {
                return this.numberOfParameters;
            }
            set
            {
                this.numberOfParameters=value;
            }
        }

        public int NumberOfTags
        {
            get
            {
                return this.numberOfTags;
            }
            set
            {
                this.numberOfTags=value;
            }
        }

        public ParameterCollection Parameters
        {
            get
            {
                return this.parameters;
            }
            set
            {
                if(value == null)
                {
                    throw new ArgumentNullException("ParameterCollection of Element cant be null");
                }
                value.Owner=this;
                this.parameters=value;
            }
        }

        public TagCollection Tags
        {
            get
            {
                return this.tags;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Tags TagCollection cant be null");
                }
                this.tags=value;
            }
        }

        public IElement Owner
        {
            get
            {
                return this.owner;
            }
            set
            {
                this.owner=value;
            }
        }

        public int Ordinal
        {
            get
            {
                return this.ordinal;
            }
            set
            {
                this.ordinal = value;
            }
        }

        public string UniqueName
        {
            get
            {
                return uniqueName;
            }
            set
            {

                if (value == null)
                {
                    throw new ArgumentNullException("uniqueName of Element cant be null");
                }

                this.uniqueName = value;
            }
        }

        /// <summary>
        /// Every clone shares the same TypesExplorer by reference. ElementFactory sets it on the
        /// elements it loads.
        /// </summary>
        public TypesExplorer TypesExplorer
        {
            get
            {
                return this.te;
            }
            set
            {
                this.te=value;
            }
        }

        public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                tag=value;
            }
        }

        /// <summary>
        /// Virtual so that ElementPlaceHolder can recompute Valid on each read. When Valid is
        /// false, StringValue returns an empty string.
        /// </summary>
        public virtual ElementValidation Validation
        {
            get
            {
                return validation;
            }
            set
            {
                validation=value;
            }
        }

        #endregion

        /// <summary>
        /// None of the clone methods copy this list, so every copy starts with an empty one.
        /// </summary>
        public ArrayList References
        {
            get
            {
                return this.references;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("References cant be null");
                }

                this.references=value;
            }
        }

        /// <summary>
        /// Depth-first search. Each parameter's own name is compared first (case-sensitive), and
        /// only if it differs does the search continue inside that parameter's value, before moving
        /// to the next parameter. Null means there is no match anywhere in the tree. Example: with
        /// parameters a (whose value holds a parameter b) and b, searching for "b" returns the
        /// nested b, not the direct one.
        /// </summary>
        public Parameter FindParameter(string name)
        {
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].Name.Equals(name)) 
                    {
                        return (this.Parameters[i]);
                    }  
                else if (this.Parameters[i].Value != null) 
                    {
                        Parameter found = this.Parameters[i].Value.FindParameter(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
            }

            return null;
        }

        public virtual string StringValue()
        {
            StringBuilder sb=new StringBuilder();
            if (this.Validation.Valid) 
            {            
                sb.Append(this.Expression);
                if (this.NumberOfParameters > 0) 
                {
                    // Parameters are replaced longest name first, so "@x" cannot corrupt "@xy";
                    // a value containing "@" text can also be hit by later replacements.
                    foreach (Parameter parameter in Enumerable.Range(0, this.NumberOfParameters).Select(i => this.parameters[i]).OrderByDescending(p => p.Name.Length))
                    {                   
                        sb.Replace("@" + parameter.Name,parameter.StringValue());                   
                    }
                }
                if (this.NumberOfTags > 0) 
                {
                    // A tag whose Value is null makes StringBuilder.Replace remove its marker
                    // rather than write anything.
                    for (int i = this.NumberOfTags; i > 0; i--)
                    {
                        // Tags are replaced highest number first, so "@Tag1" cannot corrupt
                        // "@Tag10".
                        sb.Replace("@Tag" + i, this.Tags[i - 1].Value);
                    }
                }
                sb.Replace("@Ordinal", this.Ordinal.ToString());
                // If Name is still null, the "@Name" markers are removed.
                sb.Replace("@Name", this.Name);
            }
            return sb.ToString();
        }

        #endregion

        #region INode Members

        /// <summary>
        /// Parameter.Value appends to this list when a value is assigned to a parameter owned by
        /// this element. The node methods below edit the same list.
        /// </summary>
        public ArrayList GraphChildren
        {
            get
            {
                return graphChildren;
            }
        }

        public void AddNode(INode node)
        {
            graphChildren.Add(node);
        }

        public void RemoveNode(int index)
        {
            graphChildren.RemoveAt(index);
        }

        public void RemoveNode(INode node)
        {
            graphChildren.Remove(node);
        }

        public void ClearChildren()
        {
            graphChildren.Clear();
        }

        public bool Visited
        {
            get
            {
                return visited;
            }
            set
            {
                visited=value;
            }
        }

        public NodeColors NodeColor
        {
            get
            {
                return nodeColor;
            }
            set
            {
                nodeColor=value;
            }
        }
        
        #endregion                

        #region ISerialize Members

        /// <summary>
        /// ElementWriter closes the writer after writing, so the stream cannot be written to
        /// afterwards.
        /// </summary>
        public virtual void Serialize(StreamWriter writer)
        {
            ElementWriter writeElement = new ElementWriter(writer, this);            
            writeElement.SerializeToStream();
        }

        /// <summary>
        /// Returns the indented XML that ElementReader.CreatElement(string) parses back. Nested
        /// parameter values are serialized recursively.
        /// </summary>
        public virtual string Serialize()
        {
            ElementWriter writeElement = new ElementWriter(this);
            return writeElement.Serialize();            
        }

        #endregion        

        #region ICloneable Members

        /// <summary>
        /// Deep copy. Every parameter is rebuilt and its value cloned recursively, tags are copied
        /// by name and value, and Validation is cloned, while TypesExplorer and Tag are shared. The
        /// copy keeps the fresh Guid from its constructor, and Ordinal, Owner, References and
        /// GraphChildren are not carried over.
        /// </summary>
        public virtual object Clone()
        {
            Element cloneElement = new Element();
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter tempParam = new Parameter(this.Parameters[i].Name,this.Parameters[i].Type);
				tempParam.Optional = this.Parameters[i].Optional;
				tempParam.Structure=this.Parameters[i].Structure;
                if (this.Parameters[i].Value!=null)
                {
                    // The value is assigned while tempParam has no Owner, so the Value setter
                    // neither re-parents the cloned child nor adds it to cloneElement's
                    // GraphChildren.
                    tempParam.Value = (IElement)((ICloneable)this.Parameters[i].Value).Clone();
                }
                cloneElement.Parameters.Add(tempParam);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tempTag = new Tag(this.Tags[i].Name);
                tempTag.Value = this.Tags[i].Value;
                cloneElement.Tags.Add(tempTag);
            }

            // Name may still be null and its setter rejects null, hence the check.
            if (this.Name != null)
            {
                cloneElement.Name = this.Name;
            }
            cloneElement.Expression = this.Expression;
            cloneElement.Type = this.Type;
            cloneElement.NumberOfParameters = this.NumberOfParameters;
            cloneElement.NumberOfTags = this.NumberOfTags;
            cloneElement.TypesExplorer = this.TypesExplorer;
            cloneElement.Tag = this.Tag;
            cloneElement.validation = (ElementValidation)this.Validation.Clone();
            return cloneElement;
        }
        

        #endregion

        #region IElement Members

        /// <summary>
        /// Same deep copy as Clone, but nested values are copied with ReferencesClone. Whenever an
        /// original element is a key of index, its copy is appended to referencesList. Children are
        /// copied before the check on their parent, so the list fills in post-order: for a parent P
        /// holding a child C, with both as keys, the list ends [copy of C, copy of P].
        /// </summary>
        public virtual IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            Element cloneElement = new Element();
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter tempParam = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                tempParam.Optional = this.Parameters[i].Optional;
                tempParam.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    tempParam.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                cloneElement.Parameters.Add(tempParam);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tempTag = new Tag(this.Tags[i].Name);
                tempTag.Value = this.Tags[i].Value;
                cloneElement.Tags.Add(tempTag);
            }

            if (this.Name != null)
            {
                cloneElement.Name = this.Name;
            }
            cloneElement.Expression = this.Expression;
            cloneElement.Type = this.Type;
            cloneElement.NumberOfParameters = this.NumberOfParameters;
            cloneElement.NumberOfTags = this.NumberOfTags;
            cloneElement.TypesExplorer = this.TypesExplorer;
            cloneElement.Tag = this.Tag;
            cloneElement.validation = (ElementValidation)this.validation.Clone();

			// Hashtable.Contains checks keys, and the lookup uses the original element, not its
			// copy.
			if (index.Contains(this)) 
			{
				referencesList.Add(cloneElement);
			}
			
            return cloneElement;
        }

        /// <summary>
        /// Rebuilds this element's own parameters and tags but points each new parameter at the
        /// same value element, so edits inside a value show through both elements. Validation is
        /// not copied, and the copy keeps the valid state set by its constructor.
        /// </summary>
        public virtual IElement ShallowClone()
        {
            Element cloneElement = new Element();
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter tempParam = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                tempParam.Optional = this.Parameters[i].Optional;
                tempParam.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    // The shared value is assigned while tempParam has no Owner, so that value's
                    // Owner, Ordinal and graph links still refer to the original element.
                    tempParam.Value = this.Parameters[i].Value;
                }
                cloneElement.Parameters.Add(tempParam);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag tempTag = new Tag(this.Tags[i].Name);
                tempTag.Value = this.Tags[i].Value;
                cloneElement.Tags.Add(tempTag);
            }

            if (this.Name != null)
            {
                cloneElement.Name = this.Name;
            }
            cloneElement.Expression = this.Expression;
            cloneElement.Type = this.Type;
            cloneElement.NumberOfParameters = this.NumberOfParameters;
            cloneElement.NumberOfTags = this.NumberOfTags;
            cloneElement.TypesExplorer = this.TypesExplorer;
            cloneElement.Tag = this.Tag;

            return cloneElement;
        }

        #endregion
    }
}
