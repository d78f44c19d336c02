using System;
using Prism.Libraries.QuestionComposition.Data;
using System.Collections;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Collections;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMD_
{
	/// <summary>
	/// MetadataBinder is used during the translation to map the levels and members
	/// from ADOMD.NET back to the original type, so that it can properly fill the
	/// reader afterwards, with metadata about the results.
	/// </summary>
	internal class MetadataBinder
	{
		#region Attribute
		private System.Collections.Hashtable memberUniqueNames;
		private System.Collections.Hashtable memberCaptions;
		private System.Collections.Hashtable levelUniqueNames;
		#endregion

		public MetadataBinder()
		{
			memberCaptions = new System.Collections.Hashtable();
			memberUniqueNames = new System.Collections.Hashtable();
			levelUniqueNames = new System.Collections.Hashtable();
		}

		#region Methods
		// Mapping according to the names of members
		public void BindToMemberCaption(string adoMdMemberCaption, object metadata)
		{
			if (adoMdMemberCaption == null)
			{
				throw new ArgumentNullException("adoMdMemberCaption");
			}

			memberCaptions.Add(adoMdMemberCaption,metadata);
		}
		// Mapping according to the unique names of members
		public void BindToMemberUniqueName(string adoMdMemberUniqueName, object metadata)
		{
			if (adoMdMemberUniqueName == null)
			{
				throw new ArgumentNullException("adoMdMemberUniqueName");
			}

			memberUniqueNames.Add(adoMdMemberUniqueName,metadata);
		}

		// Mapping according to the unique names of levels
		public void BindToLevelUniqueName(string adoMdLevelUniqueName, object metadata)
		{
			if (adoMdLevelUniqueName == null)
			{
				throw new ArgumentNullException("adoMdLevelUniqueName");
			}

			levelUniqueNames.Add(adoMdLevelUniqueName,metadata);
		}
		#endregion

		#region Fetch

		/// <summary>
		/// Returns null both for a null key and for a key that was never bound, so use
		/// HasObjectBoundToMemberCaption to tell those apart from a binding to null.
		/// </summary>
		public object GetObjectByMemberCaption(string adoMdMemberCaption)
		{
			if (adoMdMemberCaption == null)
			{
				return null;
			}
			return memberCaptions[adoMdMemberCaption];
		}

		public object GetObjectByMemberUniqueName(string adoMdMemberUniqueName)
		{
			if (adoMdMemberUniqueName == null)
			{
				return null;
			}

			return memberUniqueNames[adoMdMemberUniqueName];
		}

		public object GetObjectByLevelUniqueName(string adoMdLevelUniqueName)
		{
			if (adoMdLevelUniqueName == null)
			{
				return null;
			}

			return levelUniqueNames[adoMdLevelUniqueName];
		}
		#endregion

		#region exists?
		public bool HasObjectBoundToMemberCaption(string adoMdMemberCaption)
		{
			if (adoMdMemberCaption == null)
			{
				return false;
			}

			return memberCaptions.ContainsKey(adoMdMemberCaption);
		}


		public bool HasObjectBoundtoMemberUniqueName(string adoMdMemberUniqueName)
		{
			if (adoMdMemberUniqueName == null)
			{
				return false;
			}

			return memberUniqueNames.ContainsKey(adoMdMemberUniqueName);
		}

		public bool HasObjectBoundtoLevelUniqueName(string adoMdLevelUniqueName)
		{
			if (adoMdLevelUniqueName == null)
			{
				return false;
			}

			return levelUniqueNames.ContainsKey(adoMdLevelUniqueName);
		}
		#endregion
	}
}
