/*
 * Abstract base for dimension members. It keeps caption, name, unique name, parent links, children
 * and a tag in fields, and supplies do-nothing defaults that subclasses override: empty
 * collections, null, always valid and always migratable. It also builds bracketed member names and
 * holds private parsers that turn year, month and day text into integers. Through ITuple a member
 * acts as a one-element tuple whose only position is itself.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Metadata;


namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// An Member represents a source of data.  Members are available from any DataSource.
	/// </summary>
	public abstract class MemberBase: ITuple
	{
		#region Members
		private object tag = null;
		protected OwnerParameterReadOnlyCollection ownerParameters = 
			new OwnerParameterReadOnlyCollection();
		protected string caption       = string.Empty;
		/// <summary>
		/// Initialized to an empty collection, so HasCachedChildren is true unless a subclass
		/// replaces it with null.
		/// </summary>
		protected MemberReadOnlyCollection children = new MemberReadOnlyCollection();
		private WeakEvent<EventArgs> OnValidStateChangedEvent = 
			new WeakEvent<EventArgs>("OnValidStateChanged");

		protected bool hasChildren;
		protected bool isDisposed;
		protected string name;
		/// <summary>
		/// Backing store for UniqueName; UniqueID reads and writes the same field.
		/// </summary>
		protected string cf;
		protected ILevel parentLevel;
		protected IMember parentMember;
		protected IDimension parentDimension;
		protected DataSource dataSource;
		#endregion

		#region Key Generators
		#region Member Keys
		/// <summary>
		/// Escapes each ']' in the caption by doubling it, then appends the result in brackets
		/// after the dimension unique name. For example, dimension "[Time]" and caption "Q1]a" give
		/// "[Time].[Q1]]a]". A null caption throws NullReferenceException at the Length read.
		/// </summary>
		internal static string CreateDefaultMemberName(string dimensionUniqueName, string memberCaption)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			for(int i = 0; i<memberCaption.Length ; i++)
			{
				if(memberCaption[i] == ']')
				{
					builder.Append("]]");
				}	
				else
				{
					builder.Append(memberCaption[i]);
				}
			}
			memberCaption = builder.ToString();
			return dimensionUniqueName + ".[" + memberCaption + "]";
		}
		#endregion 
		#endregion

		#region Helper methods:
		/// <summary>
		/// Drops every '[' and ']' character and keeps the rest in order, e.g. "[2009]" becomes
		/// "2009".
		/// </summary>
		private static string RemoveBrackets(string s)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			for(int i = 0; i<s.Length; i++)
			{
				if(s[i] != '[' && s[i] != ']')
				{
					builder.Append(s[i]);
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Reads an integer using the current culture and maps it to a four-digit year: 1-49 become
		/// 2000+i, 50-99 become 1900+i, and 1001-9998 are kept as they are. So "07" gives 2007,
		/// "85" gives 1985 and "2010" gives 2010, while 0, negatives, 100-1000 and 9999 or more
		/// return false. The year argument is written only on success.
		/// </summary>
		private static bool TryParse_Year(string s, ref int year)
		{
			bool success = false;
			double outInt;
			if(double.TryParse(s, System.Globalization.NumberStyles.Integer, null, out outInt))
			{
				int i = (int) outInt;
				if (i>0)
				{
					success = true;
					if(i>=0 && i<50) year = 2000 + i;
					else if (i >= 50 && i<100) year = 1900 + i;
					else if(i > 1000 && i < 9999) year = i;
					else 
					{
						success = false;
					}
				}
				else
                    success = false;
			}
			else
                success = false;
			return success;
		}
		
		
		
		/// <summary>
		/// Tries DateTime.Parse first and takes its Month; only if that throws does it fall back to
		/// the manual rules below. The month argument is written only when true is returned.
		/// </summary>
		private static bool TryParse_Month(string s, ref int month)
		{
			try
			{
				DateTime dt = DateTime.Parse(s);
				month = dt.Month;
				return true;
			}
			catch
			{
				// One- or two-character text is read as an integer and accepted in 1-12, e.g. "7"
				// gives 7 and "13" returns false.
				if(s.Length > 0 && s.Length < 3)
				{
					double outVal;
					if(double.TryParse(s, System.Globalization.NumberStyles.Integer, null ,out outVal))
					{
						int m = (int) outVal;
						if(m>0 && m<13)
						{
							month = m;
							return true;
						}
						return false;
					}
					return false;
				}
				else if(s.Length > 0)
				{
					// Longer text is lowered and trimmed, then its first three letters are matched
					// against English month abbreviations, so "December" gives 12 once
					// DateTime.Parse has rejected it. The length test above counts spaces that the
					// trim later removes.
					s = s.ToLower().Trim().Substring(0,3);
					if(s == "jan")
					{
						month = 1;
						return true;
					}
					else if(s == "feb")
					{
						month = 2;
						return true;
					}
					else if(s == "mar")
					{
						month = 3;
						return true;
					}
					else if(s == "apr")
					{
						month = 4;
						return true;
					}
					else if(s == "may")
					{
						month = 5;
						return true;
					}
					else if(s == "jun")
					{
						month = 6;
						return true;
					}
					else if(s == "jul")
					{
						month = 7;
						return true;
					}
					else if(s == "aug")
					{
						month = 8;
						return true;
					}
					else if(s == "sep")
					{
						month = 9;
						return true;
					}
					else if(s == "oct")
					{
						month = 10;
						return true;
					}
					else if(s == "nov")
					{
						month = 11;
						return true;
					}
					else if(s == "dec")
					{
						month = 12;
						return true;
					}
					return false;
				}
				return false;
			}
		}
		
		/// <summary>
		/// Accepts one or two characters forming an integer in 1-31 and writes day only then. The
		/// range does not depend on any month, so "31" is always accepted.
		/// </summary>
		private static bool TryParse_Day(string s, ref int day)
		{
			if(s.Length > 0 && s.Length<3)
			{
				double outVal;
				if(double.TryParse(s, System.Globalization.NumberStyles.Integer, null ,out outVal))
				{
					int d = (int) outVal;
					if(d>0 && d<32)
					{
						day = d;
						return true;
					}
					return false;
				}
				return false;
			}
			return false;
		}

		#endregion

		#region Freestate Interface Methods and Properties

		#region Disposable Objects
		/// <summary>
		/// Does nothing; there is no state here to invalidate.
		/// </summary>
		public void Invalidate()
		{
		}
		#endregion

		#endregion

		#region IValidatable Interface methods

		#region Naming
		#region Naming
		public virtual string Name 
		{ 
			get 
			{ 
				return name; 
			} 
			internal set 
			{ 
				if(value == null)
					throw new ArgumentNullException("value");
				name = value; 
			} 
		}
		/// <summary>
		/// Resets each child recursively; nothing happens when the children collection is null.
		/// </summary>
		public virtual void Reset()
		{
			if(children != null)
				for(int i = 0 ; i<children.Count; i++)
					children[i].Reset();
		}
		
		public override string ToString()
		{
			return this.Caption;
		}

		#endregion
		#endregion

		#region Member Queries
		/// <summary>
		/// This method gets a member collection of the subtree under the pointer member. 
		/// It works similar to the "descendents with self" operator in xquery v1.0.
		/// </summary>
		/// <returns></returns>
		public virtual MemberReadOnlyCollection GetSubTree()
		{
			// Base default is a new empty collection. GetDescendants and
			// GetMemberAttributeAllValues also return new empty lists, while GetAncestor and
			// Migrate return null.
			return new MemberReadOnlyCollection();
		}
		
		
        /// <summary>
        /// This method gets a member collection of descendents of the pointer member at the specified level.
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
		public virtual MemberReadOnlyCollection GetDescendants(ILevel level)
		{
			return new MemberReadOnlyCollection();
		}

		public virtual List<object> GetMemberAttributeAllValues(string attributeName)
		{
			return new List<object>();
		}

		public virtual IMember GetAncestor(ILevel level)
		{
			return null;
		}
		#endregion

		#region Parameterization

		public virtual IAssignable Migrate(DimensionLinkCollection dimensionLinks, 
			ILevelEnumerator levels, SlicerCollection scope, MigrationPurpose purpose)
		{
			return null;
		}
		#endregion
		
		#region IHasValueType<ParameterValueTypes> Members

		public virtual ParameterValueTypes GetValueType()
		{
			return ParameterValueTypes.Member | ParameterValueTypes.MemberExpression;
		}

		
		#endregion
		#endregion

		#region IMigratable Members
		/// <summary>
		/// Tests whether or not this member can migrate to another dimension.
		/// </summary>
		/// <param name="dimension">Supplies target dimension to test migration to.</param>
		/// <returns>An enumeration value indicating whether or not the object can migrate to the
		/// target dimension.  CanMigrate if is can migrate and CanNotMigrate if it can not using
		/// the migration strategies implemented by the object.</returns>
		public virtual MigrationTestResult TestMigration(IDimension dimension)
		{
			// Base default reports every target dimension as migratable without inspecting it.
			return MigrationTestResult.CanMigrate;
		}
		#endregion

		#region Properties

		public PagingInfo PagingInfo
		{
			get
			{
				// Always null, and the setter discards the value, so paging cannot be stored on a
				// member through this base.
				return null;
			}
			set
			{
			}
		}

		public DataSource DataSource
		{
			get 
			{
				return dataSource;
			}
		}

		#region LabelName
		/// <summary>
		/// Exposes the caption of the Member (what a user would typically 
		/// see displayed)
		/// </summary>
		
		public virtual string Caption 
		{ 
			get 
			{ 
				return caption; 
			} 
			// Unlike Name and UniqueName, the Caption setter accepts null.
			set 
			{
				caption = value;
			} 
		}
		#endregion

		#region Calculated Configs

		public virtual bool HasChildren { get { return hasChildren; } }
		public virtual bool HasDateTimeInfo { get { return false; } }
		public virtual MemberDateTime DateTimeInfo { get { return null; } }
		public virtual MemberReadOnlyCollection Children { get { return children; } }
		public virtual IMember ParentMember { get { return parentMember; } }
		public virtual ILevel ParentLevel { get { return parentLevel; } }
		public virtual IDimension ParentDimension { get { return parentDimension; } }
		public virtual DataSource ParentDataSource { get { return dataSource; } }
		public virtual bool HasCachedChildren { get { return children != null; } }
		public virtual OwnerParameterReadOnlyCollection OwnerParameters { get { return new OwnerParameterReadOnlyCollection(); } }

		#endregion

		public virtual string UniqueName
		{
			get
			{
				return cf;
			}
			set
			{
				// Null is rejected here, but the UniqueID setter below writes cf with no such
				// check.
				if(value == null)
					throw new ArgumentNullException("value");
				
				cf = value;
			}
		}


		public bool IsValid
		{
			get 
			{
					return true;
			}
		}
		public string UniqueID 
		{ 
			get 
			{ 
				return this.UniqueName; 
			}
			set
			{
				cf = value;
			}
		}
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <summary>
		/// Keyed by UniqueName, so two members with the same unique name share a key.
		/// </summary>
		public object Key 
		{ 
			get 
			{
				return this.UniqueName;
			} 
		}

        protected PropertyBag _attachedProperties;

        public PropertyBag AttachedProperties
        {
            get
            {
                // Created on first access and kept afterwards, so callers never get null.
                if (_attachedProperties == null)
                {
                    _attachedProperties = new PropertyBag();
                }

                return _attachedProperties;
            }
        }
		#endregion

		#region Events
		#region OnValidStateChanged
		public event EventHandler OnValidStateChanged
		{
			add {OnValidStateChangedEvent.Add(value); }
			remove {OnValidStateChangedEvent.Remove(value); }
		}		
		#endregion
		#endregion

		#region ITuple implementation


        #region ITuple Members

        public IMember this[int index]
        {
            // Returns this member for any index and ignores the value; if the subclass does not
            // implement IMember, the result is null.
            get { return this as IMember; }
        }

        public int DimensionCount
        {
            // A single member counts as a tuple spanning one dimension.
            get { return 1; }
        }

        #endregion
        #endregion
	}
}
