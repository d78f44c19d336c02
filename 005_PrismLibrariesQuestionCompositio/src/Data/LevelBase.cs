/*
 * Abstract base that keeps the state shared by level objects (parent dimension, data source,
 * names, caption, ordinal, member list) in protected fields and exposes it through mostly virtual
 * properties. Subclasses fill the fields directly and bypass the property setters. The public
 * Name, UniqueName and Caption setters reject null. Key and UniqueID both resolve to UniqueName,
 * so a level's identity follows whatever UniqueName returns.
 */
using System;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Resources;

namespace Prism.Libraries.QuestionComposition.Data
{
	public abstract class LevelBase
	{
		protected          OwnerParameterReadOnlyCollection levelOwnerParameters = new OwnerParameterReadOnlyCollection();
		protected          LevelTypes levelType                                  = LevelTypes.Undetermined;
		protected          string     caption                                    = string.Empty;
		protected          object     tag                                        = null;

		/// <summary>
		/// Starts as an empty collection, so HasCachedMembers reports true until a subclass or the
		/// internal Members setter stores null.
		/// </summary>
		protected MemberReadOnlyCollection members = new MemberReadOnlyCollection();
		protected IDimension parentDimension = null;
		protected string name = null;
		protected string uniqueName = null;
		protected MemberAttributeReadOnlyCollection memberAttributes = new MemberAttributeReadOnlyCollection();
		protected long ordinal = 0;
		protected DataSource dataSource = null;

		private WeakEvent<EventArgs> OnValidStateChangedEvent =
			new WeakEvent<EventArgs>("OnValidStateChanged");

		public void Invalidate()
		{
		}

		public PagingInfo PagingInfo { get; set; }	
		public virtual long Ordinal { get { return ordinal; } }
		public virtual string Name { get { return name; } internal set { if (value == null) throw new ArgumentNullException("value"); name = value; } }
		public virtual string UniqueName { get { return uniqueName; } internal set { if (value == null) throw new ArgumentNullException("value"); uniqueName = value; } }
		public virtual string Caption { get { return caption; } set { if (value == null) throw new ArgumentNullException("value"); caption = value; } }
		/// <summary>
		/// Mirrors UniqueName; assigning to it always throws NotSupportedException.
		/// </summary>
		public virtual string UniqueID { get { return this.UniqueName; } set { throw new NotSupportedException(); } }
        public virtual string BaseColumn { get { return null; } }
		public virtual LevelTypes LevelType { get { return levelType; } }
		public virtual bool HasCachedMembers { get { return members != null; } }
		public bool IsValid { get { return true; } }
		public virtual DataSource ParentDataSource { get { return dataSource; } }
		public virtual IDimension ParentDimension { get { return parentDimension; } }
		public virtual MemberAttributeReadOnlyCollection MemberAttributes { get { return memberAttributes; } }
        public virtual MemberReadOnlyCollection Members { get { return members; } internal set { members = value; } }
		public object Tag { get { return tag; } set { tag = value; } }
		/// <summary>
		/// Returns a fresh empty collection on every call; the levelOwnerParameters field is not
		/// what it hands out.
		/// </summary>
		public virtual OwnerParameterReadOnlyCollection OwnerParameters { get { return new OwnerParameterReadOnlyCollection(); } }
		public object Key { get { return this.UniqueName; } }
		public event EventHandler OnValidStateChanged
		{
			// Handlers are kept by the WeakEvent field rather than in a plain delegate.
			add { OnValidStateChangedEvent.Add(value); }
			remove { OnValidStateChangedEvent.Remove(value); }
		}

		/// <summary>
		/// Forwards Reset to every cached member; when members is null there is nothing to reset.
		/// </summary>
		public virtual void Reset()
		{
			if (members != null)
				for (int i = 0; i < members.Count; i++)
					members[i].Reset();
		}

		
		public override string ToString()
		{
			// Uses the virtual Caption, so a subclass override decides the text.
			return this.Caption;
		}

		public ParameterValueTypes GetValueType()
		{
			// A level reports both the Level and LevelExpression flags in one bitwise-OR value.
			return ParameterValueTypes.Level | ParameterValueTypes.LevelExpression;
		}
	}
}
