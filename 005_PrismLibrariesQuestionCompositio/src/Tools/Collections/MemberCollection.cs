#region Using directives

using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;
using System.Collections;

#endregion

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
    /// <summary>
    /// Represents a collection of the IMember objects.
    /// </summary>
    public sealed class MemberCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        #region Constructor

        /// <summary>
        /// Init the collection. 
        /// </summary>
        public MemberCollection()
        {
            // The base class methods all work on this list, so every constructor has to create it
            // first.
            list = new ArrayList();
        }

        /// <summary>
        /// Init the collection with parameter. 
        /// </summary>
        /// <param name="capacity">Number of the elements.</param>
        public MemberCollection(int capacity)
        {
            // Capacity only presizes the list; Count stays zero.
            list = new ArrayList(capacity);
        }

        #endregion

        #region Method

        #region Manipulation

        /// <summary>
        /// Use to add a member.
        /// </summary>
        /// <param name="member">A IMember.</param>
        public void Add(IMember member)
        {
            BAdd(member);
        }

        /// <summary>
        /// Use to remove a member.
        /// </summary>
        /// <param name="member">A IMember.</param>
        public void Remove(IMember member)
        {
            BRemove(member);
        }

        /// <summary>
        /// Use to remove a member.
        /// </summary>
        /// <param name="index">The index of the member.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Use to remove a range of element.
        /// </summary>
        /// <param name="index">Start index of range.</param>
        /// <param name="count">Range count.</param>
        public void RemoveRange(int index, int count)
        {
            BRemoveRange(index, count);
        }

        /// <summary>
        /// Use to insert a new member at the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="member">The new member.</param>
        public void Insert(int index, IMember member)
        {
            BInsert(index, member);
        }

        /// <summary>
        /// Use to insert a member collection the specific index.
        /// </summary>
        /// <param name="index">Specific index.</param>
        /// <param name="mc">The new MemberCollection.</param>
        public void InsertRange(int index, MemberCollection mc)
        {
            // Only the other collection's list is passed, so a null collection throws here.
            BInsertRange(index, mc.list);
        }

        /// <summary>
        /// Use to replace a old member by a new member.
        /// </summary>
        /// <param name="oldMember">The old IMember.</param>
        /// <param name="newMember">The new IMember.</param>
        public void Replace(IMember oldMember, IMember newMember)
        {
            BReplace(oldMember, newMember);
        }

        #endregion

        #region Information

        /// <summary>
        /// Return if the collection contains this member.
        /// </summary>
        /// <param name="member">A IMember.</param>
        /// <returns>Return if the collection contains this member.</returns>
        public bool Contains(IMember member)
        {
            return BContains(member);
        }

        /// <summary>
        /// Return the index of a member.
        /// </summary>
        /// <param name="member">A IMember.</param>
        /// <returns>Return the index of a member.</returns>
        public int IndexOf(IMember member)
        {
            return BIndexOf(member);
        }

        #endregion

        #region Copy

        /// <summary>
        /// Clone the current MemberCollection to a new member collection that contains all these member.
        /// </summary>
        /// <returns>the new MemberCollection.</returns>
        public MemberCollection Clone()
        {
            // Presized to the current count so the clone is filled without growing.
            MemberCollection mc = new MemberCollection(this.Count);
            BClone(mc);
            return mc;
        }

        /// <summary>
        /// Use to select the some rangeof element in to the member collection.
        /// </summary>
        /// <param name="index">Start index of range.</param>
        /// <param name="count">Range count.</param>
        /// <returns>return a MemberCollection.</returns>
        public MemberCollection GetRange(int index, int count)
        {
            // Presized to the requested count, which assumes the range is valid.
            MemberCollection mc = new MemberCollection(count);
            BGetRange(index, count, mc);
            return mc;
        }

        #endregion

        #region Clear

        /// <summary>
        /// Clear all.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// Return a Member.
        /// </summary>
        public IMember this[int index]
        {
            get
            {
                // The "as" cast gives null when the element is not an IMember.
                return BGetElementAt(index) as IMember;
            }
            set
            {
                BSetElementAt(index, value);
            }
        }

        #endregion
    }

    /// <summary>
    /// Keeps an ordered list next to a hashtable so members can be reached by position and by
    /// unique name.
    /// </summary>
    public sealed class MemberDictionary : Prism.Runtime.Common.Collections.DictionaryBase
    {
        #region Constructor

        /// <summary>
        /// Init the MemberDictionary.
        /// </summary>
        public MemberDictionary()
        {
            // Both stores must exist before use, because the base class keeps them together.
            list = new ArrayList();
            hashtable = new Hashtable();
        }

        /// <summary>
        /// Init the MemberDictionary with a capacity
        /// </summary>
        /// <param name="capacity"></param>
        public MemberDictionary(int capacity)
        {
            // The same capacity presizes both the list and the hashtable.
            list = new ArrayList(capacity);
            hashtable = new Hashtable(capacity);
        }

        #endregion

        #region Method

        #region Manipulation

        /// <summary>
        /// Add member into the memberDictianary.
        /// </summary>
        /// <param name="member">The member that you want to add into the memberDictionary.</param>
        public void Add(IMember member)
        {
            BAdd(member);
        }

        /// <summary>
        /// Remove member from the memberDictionary.
        /// </summary>
        /// <param name="member">the member that you want to remove.</param>
        public void Remove(IMember member)
        {
            BRemove(member);
        }

        /// <summary>
        /// Remove member from the memberUniqueName.
        /// </summary>
        /// <param name="memberUniqueName">the member that you want to remove.</param>
        public void Remove(string memberUniqueName)
        {
            BRemoveKey(memberUniqueName);
        }

        /// <summary>
        /// Remove a member at a specific index in a memberDictionary.
        /// </summary>
        /// <param name="index">The specific index that you want to remove.</param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Remove a range elements of a memberDictionary.
        /// </summary>
        /// <param name="index">The specific start index.</param>
        /// <param name="count">The range number.</param>
        public void RemoveRange(int index, int count)
        {
            BRemoveRange(index, count);
        }

        /// <summary>
        /// Insert a members in to a specific position in a memberDictionary.
        /// </summary>
        /// <param name="index">The specific postion.</param>
        /// <param name="member">The member that you want to add into the MemberDictionary.</param>
        public void Insert(int index, IMember member)
        {
            BInsert(index, member);
        }

        /// <summary>
        /// Insert a memberDictionary.list that in to the current MemberDictionary.
        /// </summary>
        /// <param name="index">The specific index.</param>
        /// <param name="md">The other MemberDictionary.</param>
        public void InsertRange(int index, MemberDictionary md)
        {
            // Only the other dictionary's list is handed over, so a null dictionary throws here.
            BInsertRange(index, md.list);
        }

        /// <summary>
        /// Replace the old member item with the new member item.
        /// </summary>
        /// <param name="oldMember">The old member item.</param>
        /// <param name="newMember">The new member item.</param>
        public void Replace(IMember oldMember, IMember newMember)
        {
            BReplace(oldMember, newMember);
        }

        /// <summary>
        /// Clear the member Dictionary.
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        #endregion

        #region Information

        /// <summary>
        /// Return a boolean value of whether the memberDictionary contain the member or not.
        /// </summary>
        /// <param name="member">the member that you want to check.</param>
        /// <returns>A boolean value of whether the memberDictionary contain the member or not.</returns>
        public bool Contains(IMember member)
        {
            return BContains(member);
        }

        /// <summary>
        /// Return a a boolean value of whether the memberDictionary contain the member Unique Name or not.
        /// </summary>
        /// <param name="memberUniqueName">the member Unique Name that you want to check.</param>
        /// <returns>A boolean value of whether the memberDictionary contain the member Unique Name or not.</returns>
        public bool Contains(string memberUniqueName)
        {
            return BContainsKey(memberUniqueName);
        }

        /// <summary>
        /// Return the specific index of a specific member.
        /// </summary>
        /// <param name="member">The specific member.</param>
        /// <returns> the specific index of a specific member.</returns>
        public int IndexOf(IMember member)
        {
            return BIndexOf(member);
        }

        /// <summary>
        /// Return the specific index of the specific member with the its member Unique Name.
        /// </summary>
        /// <param name="memberUniqueName">The member Unique Name.</param>
        /// <returns> The specific index of the specific Member with the its member Unique Name.</returns>
        public int IndexOf(string memberUniqueName)
        {
            return BIndexOfKey(memberUniqueName);
        }

        #endregion

        #region Copy

        /// <summary>
        /// ClOne a new memberDictionary via a memberDictionary.
        /// </summary>
        /// <returns>return a new memberDictionary.</returns>
        public MemberDictionary Clone()
        {
            // Presized to the current count so the clone is filled without growing.
            MemberDictionary md = new MemberDictionary(Count);
            BClone(md);
            return md;
        }

        /// <summary>
        /// Fetch the some range element in the memberDictinary.
        /// </summary>
        /// <param name="index">The specific index.</param>
        /// <param name="count">The specific range numbers.</param>
        /// <returns>return a range members.</returns>
        public MemberDictionary GetRange(int index, int count)
        {
            MemberDictionary md = new MemberDictionary(count);
            BGetRange(index, count, md);
            return md;
        }

        #endregion

        #endregion

        #region Property

        /// <summary>
        /// return a member via its specific index.
        /// </summary>
        /// <param name="index">The specific index.</param>
        /// <returns>return a member via its specific index.</returns>
        public IMember this[int index]
        {
            get
            {
                // The "as" cast gives null when the element is not an IMember.
                return BGetElementAt(index) as IMember;
            }
            set
            {
                BSetElementAt(index, value);
            }
        }

        /// <summary>
        /// Return a member via the member Unique Name.
        /// </summary>
        /// <param name="memberUniqueName">The member Unique Name.</param>
        /// <returns> The member via the member Unique Name.</returns>
        public IMember this[string memberUniqueName]
        {
            get
            {
                // Lookup is by unique name, with the same null result on a type mismatch.
                return BGetElementByKey(memberUniqueName) as IMember;
            }
        }

        #endregion
    }
}
