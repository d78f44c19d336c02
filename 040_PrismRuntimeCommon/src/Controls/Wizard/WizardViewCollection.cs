using System.Collections;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	/// Summary description for WizardViewCollection.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class WizardViewCollection : Prism.Runtime.Common.Collections.DictionaryBase
	{
		/// <summary>
		/// Construction and mutation are internal: only this assembly can add or remove views, and
		/// outside code can only read.
		/// </summary>
		internal WizardViewCollection()
		{
			list = new ArrayList();
			hashtable =  new Hashtable();
		}
		#region methods

		internal void Add(IWizardView view)
		{
			// A null view is rejected before its Key is read; a view with a null Key is then
			// rejected by Contains.
			if (view == null)
			{
				throw Exceptions.NullReference("view");
			}
			// Keys are unique, so each key maps to one view and IndexOf has a single answer.
			if (Contains(view.Key))
			{
				throw Exceptions.KeyAlreadyExists(view.Key.ToString());
			}
			BAdd(view);
		}

		internal void Remove(object key)
		{
			if (key == null)
			{
				throw Exceptions.NullReference("key");
			}
			if (!Contains(key))
			{
				throw KeyNotFoundException.Generate(key.ToString());
			}
			BRemoveKey(key);
		}
		/// <summary>
		///Returns index of view, associated with this key.
		/// </summary>
		/// <param name="key">view key</param>
		/// <returns>index of view, associated with this key</returns>
		public int IndexOf(object key)
		{
			if (key == null)
			{
				throw Exceptions.NullReference("key");
			}
			return BIndexOfKey(key);
		}

		/// <summary>
		///Returns whether this key is associated with any view.
		/// </summary>
		/// <param name="key">view key</param>
		/// <returns>whether this key is associated with any view</returns>
		public bool Contains(object key)
		{
			if (key == null)
			{
				throw Exceptions.NullReference("key");
			}
			return BContainsKey(key);
		}

		/// <summary>
		///Returns wizard view by its index.
		/// </summary>
		public IWizardView this[int index]
		{
			get
			{
				// Valid indexes run from 0 to Count-1, so an empty collection rejects every index.
				if (index < 0 || index > Count-1)
				{
					throw Exceptions.IndexOutOfRange("index", index, Count);
				}
				return BGetElementAt(index) as IWizardView;
			}
		}

		/// <summary>
		///Returns wizard view by its key.
		/// </summary>
		public IWizardView this[object key]
		{
			get
			{
				if (key == null)
				{
					throw Exceptions.NullReference("key");
				}
				// An unknown key throws rather than returning null; callers that expect a missing
				// key should check Contains first.
				if (!Contains(key))
				{
					throw KeyNotFoundException.Generate(key.ToString());
				}
				return BGetElementByKey(key) as IWizardView;
			}
		}
		#endregion
	}
}
