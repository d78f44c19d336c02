using System;
using System.Collections;
using LanveRel.Repository.Hdd;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// 	<para>
	/// 		Wrapper class for instances of the <see cref="Property"/> class.
	/// 	</para>
	/// 	<para>
	///  		Use this class when manipulating a collection of <see cref="Property"/> instances.
	/// 	</para>
	/// </summary>
	public class PropertyDictionary : Prism.Runtime.Common.Collections.DictionaryBase, IPropertyDictionary, IEnumerable<IProperty> {
		#region Private members: constructor.
		private Hdd.Repository repository;
		private Folder folder;
		private File file;
		/// <summary>
		/// Exactly one of folder and file is set; this decides whether changes are indexed.
		/// </summary>
		private PropertyDictionary(Hdd.Repository repository) {
			this.repository = repository;
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
		}
		/// <summary>
		/// <i>Class constructor</i>
		/// </summary>
		public PropertyDictionary(Hdd.Repository repository, Folder folder):this(repository) {
			this.folder = folder;
			file = null;
		}
		/// <summary>
		/// <i>Class constructor</i>
		/// </summary>
		public PropertyDictionary(Hdd.Repository repository, File file) : this(repository) {
			this.file = file;
			folder = null;
		}

		#endregion

		#region Internal methods
		internal void Add(Property property) {
			BAdd(property);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Returns an enumerator over the properties in this collection.
		/// </summary>
		public IEnumerator<IProperty> GetEnumerator() {
			// Items that are not IProperty are skipped by the typed enumerator.
			return list.OfType<IProperty>().GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return list.GetEnumerator();
		}
		/// <summary>
		/// <i>Method AddNew:</i> Creates a new <see cref="Property"/> with the
		/// given <paramref name="propertyName"/> and sets the value to <paramref name="propertyValue"/>, and adds it to this collection.
		/// </summary>
		/// <returns>A new instance of the <see cref="Property"/> class.</returns>
		/// <exception cref="System.ArgumentException">Thrown if <b>propertyName</b> is null.</exception>
		/// <exception cref="System.ArgumentException">Thrown if <b>propertyValue</b> is null.</exception>
		public Property AddNew(string propertyName, string propertyValue) {
			if(propertyName == null) {
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("propertyName"));
			}
			if(propertyValue == null) {
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("propertyValue"));
			}

			Property newProperty = null;
			if(Contains(propertyName)) {
				// An existing property is updated only on files; the value must be unindexed and
				// reindexed so the index stays current.
				if(folder == null) {
					newProperty = this[propertyName];
					newProperty.Value = propertyValue;
					repository.UnindexFileForSpecificProperty(file,newProperty);
					repository.IndexFileForSpecificProperty(file,newProperty);
				}
				else {
					throw new NotImplementedException();	
				}
			}
			else {
				newProperty = new Property(propertyName,propertyValue);
				if(folder != null) {
					// folder.Properties is this same dictionary, so this adds to it directly.
					folder.Properties.Add(newProperty);
				}
				else {
					file.Properties.Add(newProperty);
					repository.IndexFileForSpecificProperty(file,newProperty);
				}
			}
			
			return newProperty;
		}
		IProperty IPropertyDictionary.AddNew(string propertyName, string propertyValue) {
			return AddNew(propertyName,propertyValue);
		}
		/// <summary>
		/// Call this method to remove the specified <see cref="IProperty"/> instance
		/// from this property dictionary.
		/// </summary>
		/// <param name="property">Instance of a <see cref="IProperty"/> call, which should be removed.</param>
		void IPropertyDictionary.Remove(IProperty property) {
			Remove(property as Property);
		}
		/// <summary>
		/// Call this method to remove the specified property instance from this collection.
		/// </summary>
		public void Remove(Property property) {
			BRemove(property);
			// The unindexing is skipped for folder properties and for a null property.
			if(file != null && property != null) {
				repository.UnindexFileForSpecificProperty(file,property);
			}
		}
		/// <summary>
		/// Call this method to remove the specified property name from this collection.
		/// </summary>
		public void Remove(string propertyName) {
			Property property = null;
			if(Contains(propertyName)) {
				// The property is captured before removal so it can be unindexed afterwards.
				property = this[propertyName];
			}
			BRemoveKey(propertyName);
			if(file != null && property != null) {
				repository.UnindexFileForSpecificProperty(file,property);
			}
		}
		/// <summary>
		/// Call this method to clear all properties stored in this property dictionary.
		/// </summary>
		public void Clear()  {
			if(file != null) {
				// Copied to an array first, so the collection is not changed while it is being
				// enumerated.
				foreach(Property p in this.OfType<Property>().ToArray()) {
					repository.UnindexFileForSpecificProperty(file,p);
				}
			}
			BClear();
		}
		/// <summary>
		/// <para>Method Contains returns true, if the given instance exist in the collection.</para>
		/// </summary>
		public bool Contains(IProperty property){
			return BContains(property);
		}
		/// <summary>
		/// <para>Method Contains returns true, if the given instance exist in the collection.</para>
		/// <para>lookup is only by name: <b>propertyName</b></para>
		/// </summary>
		public bool Contains(string propertyName){
			return BContainsKey(propertyName);
		}
		
		/// <summary>
		/// The read access property for the InfoData specified by name.
		/// If the name doesn't exist null is returned.
		/// </summary>
		public Property this[string propertyName]{
			get {
				return BGetElementByKey(propertyName) as Property;
			}
		}
		IProperty IPropertyDictionary.this[string propertyName]{
			get {
				return this[propertyName];
			}
		}
		int IPropertyDictionary.Count {
			get { return base.Count; }
		}
		#endregion
	}
}
