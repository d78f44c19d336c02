/*
 * Carries the state of one query translation: the source query, the metadata binder, lookup tables
 * for cube calculated members, dimensions with an All level, slicers, scopes and slicer
 * translations, the MDX calculated members and named sets, and two flags about result sets. Every
 * collection property creates an empty instance on first read, so readers never see null. Clone
 * makes a copy that shares all dictionaries with the original but gets its own collections of MDX
 * calculated members and named sets.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMD_;
using Prism.Runtime.Common.Collections;


namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.Translation
{
	/// <summary>
	///		Saves information regarding the query translation.
	/// </summary>
	internal class TranslationInfo
	{
		#region FIELDS
		/// <summary>
		/// Returned as UalQuery; unlike the collections it is not created on demand and stays null
		/// until set.
		/// </summary>
		private Query query;
		private List<SlicerForExternalTranslationInfo> slicersForExternalTranslation;
		private Dictionary<string, object> cubeCalculatedMembers;
		private Dictionary<string, object> cubeDimensionsWithAllLevel;
		private Dictionary<string, ISlicer> slicersNotToTranslateAsNamedSet;
		private Dictionary<string, CalculatedMemberAndLevel> ualCalculatedMembersNames;
		private Dictionary<string, ScopeInfo> scopeInfo;
		private Dictionary<string, SlicerTranslationInfo> slicerTranslations; 

		private ElementCollection mdxCalculatedMembers;
		private ElementCollection mdxNamedSets;
		/// <summary>
		/// Also not created on demand; Clone passes the same binder to the copy.
		/// </summary>
		private MetadataBinder metadataBinder;

		private bool hasCalculationsInResultSets;
		private bool hasDynamicSlicersInResultSets;
		#endregion // FIELDS



		#region CTORS
		public TranslationInfo()
		{
			// All collection fields start null and are created by their getters on first read.
			this.query = null;
			this.slicersForExternalTranslation = null;
			this.mdxCalculatedMembers = null;
			this.mdxNamedSets = null;
			this.cubeCalculatedMembers = null;
			this.cubeDimensionsWithAllLevel = null;
			this.slicersNotToTranslateAsNamedSet = null;
			this.hasCalculationsInResultSets = false;
			this.hasDynamicSlicersInResultSets = false;
			this.ualCalculatedMembersNames = null;
			this.scopeInfo = null;
			this.slicerTranslations = null;
		}
		#endregion // CTORS


		/// <summary>
		/// UalQuery, MetadataBinder and every dictionary are copied by reference, so adding to,
		/// say, ScopeInfo through the clone changes the original too. Because it reads through the
		/// getters, Clone first creates any missing dictionary on the original, so both then share
		/// it.
		/// </summary>
		public TranslationInfo Clone()
		{
			TranslationInfo ti = new TranslationInfo();
			ti.UalQuery = this.UalQuery;
			ti.MetadataBinder = this.MetadataBinder;
			ti.CubeCalculatedMembers = this.CubeCalculatedMembers;
			ti.CubeDimensionsWithAllLevel = this.CubeDimensionsWithAllLevel;
			ti.HasCalculatedMembersInResultSets = this.HasCalculatedMembersInResultSets;
			ti.SlicersNotToTranslateAsNamedSet = this.SlicersNotToTranslateAsNamedSet;
			ti.HasDynamicSlicersInResultSets = this.HasDynamicSlicersInResultSets;
			ti.UalCalculatedMembersNames = this.UalCalculatedMembersNames;
			ti.ScopeInfo = this.ScopeInfo;
			// SlicersForExternalTranslation is not copied, so the clone's field stays null and its
			// getter yields a new empty list.
			ti.SlicerTranslations = this.SlicerTranslations;

			int i;
			// New ElementCollections hold the same element objects: adding or removing members in
			// the copy leaves the original's collection alone, but changing an element itself
			// shows in both.
			ElementCollection mdxCms = new ElementCollection();
			for (i = 0; i < this.MdxCalculatedMembers.Count; i ++)
				mdxCms.Add(this.MdxCalculatedMembers[i]);
			ti.MdxCalculatedMembers = mdxCms;

			ElementCollection mdxSets = new ElementCollection();
			for (i = 0; i < this.MdxNamedSets.Count; i ++)
				mdxSets.Add(this.MdxNamedSets[i]);
			ti.MdxNamedSets = mdxSets;

			return ti;
		}

		#region PROPERTIES
		public Query UalQuery
		{
			get { return this.query; }
			set { this.query = value; }
		}

		public List<SlicerForExternalTranslationInfo> SlicersForExternalTranslation
		{
			get 
			{ 
				if (this.slicersForExternalTranslation == null)
				{
					// Lazy creation means the getter never returns null, even after the setter was
					// given null; the next read then replaces it with an empty list.
					this.slicersForExternalTranslation = new List<SlicerForExternalTranslationInfo>();
				}
				return this.slicersForExternalTranslation; 
			}
			set { this.slicersForExternalTranslation = value; }
		}

		public Dictionary<string, object> CubeCalculatedMembers
		{
			get 
			{ 
				// Same lazy pattern as SlicersForExternalTranslation; keys are strings and values
				// are plain objects.
				if (this.cubeCalculatedMembers == null)
				{
					this.cubeCalculatedMembers = new Dictionary<string, object>();
				}
				return this.cubeCalculatedMembers; 
			}
			set { this.cubeCalculatedMembers = value; }
		}

		public Dictionary<string, object> CubeDimensionsWithAllLevel
		{
			get 
			{ 
				if (this.cubeDimensionsWithAllLevel == null)
				{
					this.cubeDimensionsWithAllLevel = new Dictionary<string, object>();
				}
				return this.cubeDimensionsWithAllLevel; 
			}
			set { this.cubeDimensionsWithAllLevel = value; }
		}

		public Dictionary<string, ISlicer> SlicersNotToTranslateAsNamedSet
		{
			get 
			{ 
				if (this.slicersNotToTranslateAsNamedSet == null)
				{
					this.slicersNotToTranslateAsNamedSet = new Dictionary<string, ISlicer>();
				}
				return this.slicersNotToTranslateAsNamedSet; 
			}
			set { this.slicersNotToTranslateAsNamedSet = value; }
		}

		public Dictionary<string, CalculatedMemberAndLevel> UalCalculatedMembersNames
		{
			get 
			{ 
				if (this.ualCalculatedMembersNames == null)
				{
					this.ualCalculatedMembersNames = new Dictionary<string, CalculatedMemberAndLevel>();
				}
				return this.ualCalculatedMembersNames; 
			}
			set { this.ualCalculatedMembersNames = value; }
		}

		public  Dictionary<string, ScopeInfo> ScopeInfo
		{
			get 
			{ 
				if (this.scopeInfo == null)
				{
					this.scopeInfo = new Dictionary<string, ScopeInfo>();
				}
				return this.scopeInfo; 
			}
			set { this.scopeInfo = value; }
		}

		public Dictionary<string, SlicerTranslationInfo> SlicerTranslations
		{
			get 
			{ 
				if (this.slicerTranslations == null)
				{
					this.slicerTranslations = new Dictionary<string, SlicerTranslationInfo>();
				}
				return this.slicerTranslations; 
			}
			set { this.slicerTranslations = value; }
		}

		public ElementCollection MdxCalculatedMembers
		{
			get 
			{ 
				// The getter creates the collection on first use, so Clone's loop over
				// MdxCalculatedMembers also works when nothing was ever set.
				if (this.mdxCalculatedMembers == null)
				{
					this.mdxCalculatedMembers = new ElementCollection();
				}
				return this.mdxCalculatedMembers; 
			}
			set { this.mdxCalculatedMembers = value; }
		}

		public ElementCollection MdxNamedSets
		{
			get 
			{ 
				if (this.mdxNamedSets == null)
				{
					this.mdxNamedSets = new ElementCollection();
				}
				return this.mdxNamedSets; 
			}
			set { this.mdxNamedSets = value; }
		}

		public MetadataBinder MetadataBinder
		{
			get { return this.metadataBinder; }
			set { this.metadataBinder = value; }
		}

		/// <summary>
		/// Backed by hasCalculationsInResultSets; Clone copies it and HasDynamicSlicersInResultSets
		/// as plain values.
		/// </summary>
		public bool HasCalculatedMembersInResultSets
		{
			get { return this.hasCalculationsInResultSets; }
			set { this.hasCalculationsInResultSets = value; }
		}
		public bool HasDynamicSlicersInResultSets
		{
			get { return this.hasDynamicSlicersInResultSets; }
			set { this.hasDynamicSlicersInResultSets = value; }
		}
		#endregion  // PROPERTIES

	} // TranslationInfo

} // namespace
