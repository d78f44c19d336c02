/*
 * Base for a list of expression members loaded from an XML resource embedded in this assembly,
 * with lookups by index, name, return type and full overload signature. The default constructor
 * loads the members and then builds tooltips. The other constructors only wrap supplied members,
 * which is how GenerateMembers makes filtered subsets. Name matching uses the invariant culture
 * and ignores case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	public abstract class MembersBase
	{
		#region Fields

		private List<MemberBase> _members;

		#endregion // Fields

		#region Properties

		protected abstract string DefinitionPath { get; }

		protected abstract string MemberNode { get; }

		#endregion // Properties

		#region Constructors

		public MembersBase()
		{
			// The load must come before InitToolTips, because building tooltips reads the loaded
			// members.
			PopulateFromXml();

			InitToolTips();
		}

		/// <summary>
		/// Populate the members from xml but discard some of them
		/// </summary>
		/// <param name="discardMemberNames">The names of the members to discard</param>
		public MembersBase(List<string> discardMemberNames)
			: this()
		{
			MemberBase member;

			// Removes only the first case-insensitive match of each name; names that are not found
			// are ignored.
			foreach (string memberName in discardMemberNames)
			{
				member = this[memberName];

				if (member != null)
				{
					_members.Remove(member);
				}
			}
		}

		public MembersBase(params MemberBase[] members)
		{
			// A null array gives an empty list.
			if (members == null)
			{
				_members = new List<MemberBase>();
			}
			else
			{
				_members = new List<MemberBase>(members);
			}
		}

		public MembersBase(IEnumerable<MemberBase> members)
		{
			// The members are copied into a new list, but the member objects themselves are shared
			// with the source.
			_members = new List<MemberBase>(members);
		}

		#endregion // Constructors

		#region Properties

		protected List<MemberBase> Members
		{
			get { return _members; }
			private set { _members = value; }
		}

		public int Count { get { return _members.Count; } }

		public MemberBase this[int index] { get { return _members[index]; } }

		public MemberBase this[string name]
		{
			get
			{
				for (int index = 0; index < Count; index++)
				{
					if (_members[index].Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
					{
						return _members[index];
					}
				}

				return null;
			}
		}

		public List<MemberBase> this[string name, bool multi]
		{
			get
			{
				List<MemberBase> members = new List<MemberBase>();

				for (int index = 0; index < Count; index++)
				{
					if (_members[index].Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
					{
						members.Add(_members[index]);

						if (!multi)
						{
							break;
						}
					}
				}

				return members;
			}
		}

		public MembersBase this[ReturnType type]
		{
			get
			{
				// Generic means any type, so this returns the collection itself, not a copy.
				if (type == ReturnType.Generic)
				{
					return this;
				}

				// Creates an empty collection of the same concrete type without loading XML, then
				// adds references to the matching members.
				MembersBase members = GenerateMembers();

				for (int index = 0; index < Count; index++)
				{
					if (_members[index].ReturnType == type)
					{
						members.AddMemberManualy(_members[index]);
					}
				}

				return members;
			}
		}

		public MemberBase this[string name, ReturnType returnType, ParametersBase dummyParameters]
		{
			get
			{
				// Resolves an overload. A single name match is returned whatever its type;
				// otherwise the candidates are narrowed by return type, then by exact per-position
				// parameter types, and the first remaining candidate is the fallback. For two Max
				// overloads returning Number, with (Number, Number) and (DateTime, DateTime)
				// parameters, a call with two DateTime dummy parameters picks the second.
				List<MemberBase> members = this[name, true];

				if (members == null || members.Count == 0)
				{
					return null;
				}

				if (members.Count == 1)
				{
					return members[0];
				}

				MembersBase genericMemebers = GenerateMembers(members);
				genericMemebers = genericMemebers[returnType];

				if (genericMemebers == null || genericMemebers.Count == 0)
				{
					return null;
				}

				if (genericMemebers.Count == 1)
				{
					return genericMemebers[0];
				}

				MemberBase member;

				for (int index = 0; index < genericMemebers.Count; index++)
				{
					member = genericMemebers[index];

					// dummyParameters is read only here, once two or more candidates remain, and
					// must then be non-null.
					if (member.Parameters.Count == dummyParameters.Count)
					{
						bool allMatch = true;

						for (int pInd = 0; pInd < member.Parameters.Count; pInd++)
						{
							if (member.Parameters[pInd].Type != dummyParameters[pInd].Type)
							{
								allMatch = false;
								break;
							}
						}

						if (allMatch)
						{
							return member;
						}
					}
				}

				return genericMemebers[0];
			}
		}

		#endregion // Properties

		#region Methods

		protected abstract void InitToolTips();

		protected abstract MemberBase GenerateMember(XElement memberXML);

		protected abstract MembersBase GenerateMembers();

		protected abstract MembersBase GenerateMembers(IEnumerable<MemberBase> members);

		public void Sort()
		{
			_members.Sort(CompareMembers);
		}

		public bool Exists(string name)
		{
			return this[name] != null;
		}

		protected virtual int CompareMembers(MemberBase x, MemberBase y)
		{
			// Culture-sensitive comparison of names, used by Sort.
			return x.Name.CompareTo(y.Name);
		}

		protected void AddMemberManualy(MemberBase memberToAdd)
		{
			if (memberToAdd == null)
			{
				return;
			}

			_members.Add(memberToAdd);
		}

		/// <summary>
		/// populate the members
		/// </summary>
		private void PopulateFromXml()
		{
			if (_members == null)
			{
				_members = new List<MemberBase>();
			}

			// The resource name must match DefinitionPath exactly; otherwise
			// GetManifestResourceStream returns null and XmlReader.Create throws.
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DefinitionPath))
			using (XmlReader reader = XmlReader.Create(stream))
			{
				XDocument document = XDocument.Load(reader);

				// Only direct children of the root named MemberNode become members, in document
				// order.
				foreach (var xmlMemberNode in document.Root.Elements(MemberNode))
				{
					_members.Add(GenerateMember(xmlMemberNode));
				}
			}
		}

		#endregion // Methods
	}
}
