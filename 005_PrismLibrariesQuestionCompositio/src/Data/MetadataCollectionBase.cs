/*
 * Abstract base for metadata collections. It carries a reference to a session metadata cache and a
 * modification flag for subclasses, both unset by default. The nested SO type stores a bare string
 * as a dictionary element keyed by itself, and SOEnumerator walks such elements and yields the
 * strings rather than the wrappers.
 */
using System.Collections;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.UAS.Providers.MetaDataInformation;

using Prism.Libraries.QuestionComposition.UalClient;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
	public abstract class MetadataCollectionBase : DictionaryBase
	{
		internal UalClient.UalSession.UalMetadataCache metadataCache = null;

		protected bool canModifyCollection = false;

		protected MetadataCollectionBase() {}

		protected class SO : IDictionaryElement
		{
			private string key;

			public SO(string key)
			{
				this.key = key;
			}

			public string Key
			{
				get
				{
					return key;
				}
			}

			object IDictionaryElement.Key
			{
				get
				{
					return Key;
				}
			}
		}

		protected class SOEnumerator : System.Collections.IEnumerator
		{
			private System.Collections.IEnumerator enumerator;

			public SOEnumerator(System.Collections.IEnumerator enumerator)
			{
				this.enumerator = enumerator;
			}

			public void Reset()
			{
				enumerator.Reset();
			}

			public object Current
			{
				get
				{
					if (enumerator.Current == null) {
						return null;
					}

					// Assumes every non-null item is an SO; an item of any other type makes the
					// 'as' cast return null, and reading Key then throws.
					SO so = enumerator.Current as SO;

					return so.Key;
				}
			}

			public bool MoveNext()
			{
				return enumerator.MoveNext();
			}
		}
	}
}
