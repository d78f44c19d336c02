/*
 * Produces document titles that do not clash with existing ones. The static overloads gather
 * existing titles into a lowercase lookup and try the bare prefix first, then the prefix followed
 * by 1, 2, 3 and so on. The comparison ignores case, but the returned title keeps the prefix's
 * casing. An instance instead holds a base value and a running counter, producing value plus the
 * next number without checking for clashes.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Tools
{
	public class TitleGeneratorFactory
	{
		private int _counter;

		private string _value;

		public string Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}

		public int Counter
		{
			get
			{
				return this._counter;
			}
			set
			{
				this._counter = value;
			}
		}

		public TitleGeneratorFactory(string val)
		{
			this._value = val;
			this._counter = 0;
		}

		public TitleGeneratorFactory(string val, int counter)
		{
			this._value = val;
			this._counter = counter;
		}

		/// <summary>
		/// Keys in existing must already be lowercase, because only the lowercased candidate is
		/// looked up. Example: prefix "Doc" with keys doc and doc1 tests doc, doc1 and doc2, then
		/// returns "Doc2".
		/// </summary>
		public static string GenerateNewTitle(Dictionary<string, bool> existing, string prefix)
		{
			PrismNullArgumentException.VerifyNotNull(existing, "existing");
			PrismNullArgumentException.VerifyNotNull(prefix, "prefix");
			string prefixToLower = prefix.ToLower();
			if (!existing.ContainsKey(prefixToLower))
			{
				return prefix;
			}

		    int num = 1;
		    string text = prefix + num;
		    string text2 = prefixToLower + num;
		    while (existing.ContainsKey(text2))
		    {
		        num++;
		        text = prefix + num;
		        text2 = prefixToLower + num;
		    }
			return text;
		}

        /// <summary>
        /// Generates a new title that is not in the siblings collection.
        /// Ignores the document having the specified docToIgnore instance from the indexing.
        /// Useful when trying to rename a document
        /// </summary>
		public static string GenerateNewTitle(DocumentsCollection siblings, IDocument docToIgnore, string prefix)
		{
			PrismNullArgumentException.VerifyNotNull(siblings, "siblings");
			Dictionary<string, bool> dictionary = new Dictionary<string, bool>(siblings.Count);
			for (int i = 0; i < siblings.Count; i++)
			{
				// The ignored document is excluded by reference, so a renamed document does not
				// collide with its own current title.
				if (siblings[i] != docToIgnore)
				{
					dictionary[siblings[i].Title.ToLower()] = true;
				}
			}
			return GenerateNewTitle(dictionary, prefix);
		}

		public static string GenerateNewTitle(DocumentsCollection siblings, string prefix)
		{
			PrismNullArgumentException.VerifyNotNull(siblings, "siblings");
			Dictionary<string, bool> dictionary = new Dictionary<string, bool>(siblings.Count);
			for (int i = 0; i < siblings.Count; i++)
			{
				// Duplicate titles differing only in case collapse into one key.
				dictionary[siblings[i].Title.ToLower()] = true;
			}
			return GenerateNewTitle(dictionary, prefix);
		}

		public static string GenerateNewTitle(List<string> siblings, string prefix)
		{
			PrismNullArgumentException.VerifyNotNull(siblings, "siblings");
			Dictionary<string, bool> dictionary = new Dictionary<string, bool>(siblings.Count);
			for (int i = 0; i < siblings.Count; i++)
			{
				dictionary[siblings[i].ToLower()] = true;
			}
			return GenerateNewTitle(dictionary, prefix);
		}

		public string GenerateNewTitle()
		{
			string str = this._value;
			int num;
			// The counter is incremented before use, so a factory created with counter 0 returns
			// value followed by 1 on its first call, then 2.
			this._counter = num = this._counter + 1;
			return str + num;
		}
	}
}
