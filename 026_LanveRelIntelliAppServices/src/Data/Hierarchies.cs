/*
 * Holds a bindable list of Hierarchy objects and finds the first one matching a set, a dimension
 * or a name. When AllowDuplicateNames is false, each added or replaced hierarchy is checked by
 * name before change notification goes out. Saving writes a count attribute and then each
 * hierarchy in index order; loading creates exactly that many hierarchies from the reader.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Tools;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// represents any collection of hierarchies
    /// - used when serializing HierarchyManager
    /// </summary>
	public class Hierarchies : BindableCollection<Hierarchy>, Iobject
	{
		#region Constructors

		/// <summary>
		/// CTOR
		/// </summary>
		public Hierarchies() : base()
		{
			// Duplicates are allowed unless a caller turns this off.
			this.AllowDuplicateNames = true;
		}
		#endregion

		#region Properties
		
		/// <summary>
		/// gets the first hierarchy that is assigned to passed set
		/// </summary>
		/// <param name="set"></param>
		/// <returns></returns>
        public Hierarchy this[Set set]
        {
            get {

				if(set == null)
					return null;

				// Empty hierarchies and those whose root has no set are skipped; sets match by
				// UniqueID, not by reference.
				return this.FirstOrDefault(h => !h.IsEmpty && h.Root.Set != null && h.Root.Set.UniqueID == set.UniqueID);
			}
		}

		/// <summary>
		/// gets the first hierarchy that is assigned to the passed dimension
		/// </summary>
		/// <param name="dimension"></param>
		/// <returns></returns>
		public Hierarchy this[IDimension dimension]
		{
			// A null dimension matches the first empty hierarchy, whose Dimensionality is null.
			get { return this.FirstOrDefault(h => (h.Dimensionality == dimension)); }
		}

        /// <summary>
        /// gets the first hierarchy assigned to passed name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
		public Hierarchy this[String name]
		{
            // Case-insensitive, so "Sales" finds "sales".
            get { return this.FirstOrDefault(h => h.Name.Equals(name, StringComparison.OrdinalIgnoreCase)); }
		}

		public Boolean AllowDuplicateNames
		{
			get;
			set;
		}

		#endregion

		#region Code

		public Boolean Contains(String name)
		{
			return this[name] != null;
		}

		public Boolean Contains(IDimension d)
		{
			return this[d] != null;
		}

		public Hierarchies Clone()
		{
			return (Hierarchies)IobjectTools.Clone(this);
		}

		#endregion Code

		#region BindableCollection members

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if(!this.AllowDuplicateNames)
			{
				if(e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
				{
					Hierarchy check;

					foreach(Hierarchy hierarchy in e.NewItems.OfType<Hierarchy>())
					{
						check = this[hierarchy.Name];

						// Throws when the first hierarchy with that name, ignoring case, is
						// another instance; base.OnCollectionChanged is then not reached, so
						// listeners get no notification.
						if(check != hierarchy)
							throw new InvalidOperationException("collection cannot hold hierarchies sharing the same name");
					}
				}
			}

			base.OnCollectionChanged(e);
		}

		#endregion BindableCollection Members

		#region Iobject Members

		public virtual void Deserialize(XmlTextReader reader, Dictionary<String,String> attributes, String ssid)
		{
			// The count from GetAttributes decides how many hierarchies are read, one after
			// another.
			Int32 count = attributes["count"].GetIntValue();

			for(Int32 i = 0; i < count; i++)
			{
				this.Add((Hierarchy)IobjectTools.Create(reader,ssid));
			}
		}

		public virtual void GetAttributes(Dictionary<String,String> attributes)
		{
			attributes["count"] = this.Count.GetStringValue();
		}

		public virtual void Serialize(XmlTextWriter writer, String ssid)
		{
			// Writes in index order, the same order Deserialize adds them back.
			for(Int32 i = 0; i < this.Count; i++)
			{
				IobjectTools.Save(this[i],writer,ssid);
			}
		}

		#endregion Iobject Members
	}
}
