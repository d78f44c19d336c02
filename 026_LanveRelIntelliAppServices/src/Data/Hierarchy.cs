using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Time;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager;

namespace LanveRel.IntelliAppServices.Data {
	/// <summary>
	/// represents a columns or rows panel in WidgetPanel and is used by HierarchyManager
	/// notes: IDimension are assigned to hierarchies via their root items which are always of type HierarchyItem
	/// </summary>
	public class Hierarchy : BindableObject, Iobject
	{
		#region Fields

		/// <summary>
		/// hierarchy name
		/// </summary>
		private String _name;

		/// <summary>
		/// hierarchy root item
		/// </summary>
		private HierarchyItem _root; // not bindable

		#endregion Fields

		#region Constructors

		/// <summary>
		/// CTOR
		/// </summary>
		public Hierarchy() : this(String.Empty, null) { }

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="name"></param>
		public Hierarchy(String name) : this(name, null) { }

		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="name"></param>
		/// <param name="root"></param>
		public Hierarchy(String name, HierarchyItem root) : base(ThreadContextType.None)
		{
			this.Name = name;
			this.Root = root;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// indicates if the hierarchy is not assigned (this normally occurs when a default hierarchy is created using a set bound to an empty panel)
		/// </summary>
		public Boolean IsEmpty { get { return (Root == null); } }

		/// <summary>
		/// name bindable get/set property
		/// </summary>
		public String Name
		{
			get { return _name; }
			set {
				if (value == null)
					value = String.Empty;

				// Null is stored as an empty string, so Name never returns null and the name
				// lookups in Hierarchies can call Equals on it without a null check.
				if (_name == value)
					return;

				_name = value;
				this.RaisePropertyChanged("Name");
			}
		}

		/// <summary>
		/// returns hierarchy IDimension - using the root object
		/// - roots are mapped with IDimensions in sources and are a part of the hierarchy
		///such that hierarchy instances with a certain dimension will always comply with:
		///Hierarchy[myIDimension].Dimensionality=myIDimension 
		/// </summary>
		public IDimension Dimensionality
		{
			get{ return _root == null ? null : _root.Dimensionality; }
		}

		/// <summary>
		/// get/set hierarchy root item
		/// </summary>
		public HierarchyItem Root
		{
			get { return _root; }
			set {

				if(_root == value)
					return;
				
				// The root is stored before its parent is cleared, so a root taken from another
				// tree is detached and this hierarchy's tree starts at it.
				_root = value;

				// when assigning a root make sure it has no parent
				if(_root != null)
					_root.Parent = null;

				this.RaisePropertyChanged("Root");
				// IsEmpty is derived from Root, so both notifications go out on every root change,
				// including a change to or from null.
				this.RaisePropertyChanged("IsEmpty");
			}
		}

		#endregion Properties		

		#region Code

		/// <summary>
		/// flattens hierarchy to a sequential enumerator
		/// </summary>
		/// <returns></returns>
		public IEnumerable<HierarchyItem> Flatten()
		{
			// An empty hierarchy flattens to an empty list, never null, so callers can always
			// enumerate the result.
			if(Root == null)
				return new List<HierarchyItem>(0);

			List<HierarchyItem> result = new List<HierarchyItem>();
			Root.FlattenTraversal(result);

			return result;
		}

		/// <summary>
		/// gets the last leaf item of the hierarchy
		/// </summary>
		/// <returns></returns>
		public HierarchyItem GetLastLeaf()
		{
			return IsEmpty ? null : Root.GetLastLeaf();
		}

		#endregion

		#region Iobject Members		

		public virtual void Deserialize(XmlTextReader reader, Dictionary<String,String> attributes, String ssid)
		{
			this.Name = attributes["name"];

            // The element layout read here must match Serialize: one element wrapping the root,
            // and the wrapper alone when empty.
            if (!IobjectTools.GetBoolValue(attributes["isEmpty"]))
            {
                // The reads step into the wrapper element, create the root item from it, then step
                // past the closing tag.
                reader.Read();
                this.Root = (HierarchyItem)IobjectTools.Create(reader, ssid);
                reader.Read();
            }
            else
            {
                // An empty hierarchy still has the wrapper element, so one read is needed to step
                // over it.
                reader.Read();
            }
		}

		public virtual void GetAttributes(Dictionary<String,String> attributes)
		{
			attributes["name"] = this.Name;
			attributes["isEmpty"] = IobjectTools.GetStringValue(IsEmpty);
		}		

		public virtual void Serialize(XmlTextWriter writer, String ssid)
		{
			// The wrapper element is always written, even with no root, because Deserialize steps
			// over it in both cases.
			writer.WriteStartElement("Root");
            if (!IsEmpty)
            {
                IobjectTools.Save(Root, writer, ssid);
            }
			writer.WriteEndElement();
		}

		#endregion

		#region Object members

		public override string ToString()
		{
			return Root == null ? "Hierarchy:{}" : "Hierarchy:" + Root.ToString();
		}

		#endregion

		#region Static members

		public static Hierarchy CreateDefault(Set set)
		{
			PrismNullArgumentException.VerifyNotNull(set, "set");

			// The set itself becomes the root, so the cast requires the set to be a HierarchyItem.
			Hierarchy hierarchy = new Hierarchy(set.Caption, (HierarchyItem)set);

			// Only time dimensions get a default breakdown; any other set gives a one-level
			// hierarchy.
			if(DimensionSettings.IsTimeDimension(set.Dimensionality))
			{
				HierarchyItem lastItem = hierarchy.Root;

				// Each lower time dimension is chained under the previous one, so the result is a
				// single path and not a fan-out. For example, a year root with lower quarter and
				// month dimensions becomes year, then quarter, then month, each an all-members
				// set.
				foreach(IDimension dimension in DataSourceDocument.GetLowerDimensions(set.Dimensionality as ITimeDimension))
				{
					HierarchyItem currentItem = (HierarchyItem)dimension.CreateAllMembersSet();

					lastItem.Children.Add(currentItem);
					lastItem = currentItem;
				}
			}

			return hierarchy;
		}
		#endregion
	}
}
