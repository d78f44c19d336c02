using System;
using System.Collections;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization;

/// <summary>
///This Class represents all the values of every Parameter type
/// </summary> 
public class ParameterValue : IEnumerable<IAssignable>, IEnumerable
{
    /// <summary>
    /// The Parameter whose assign state and change events this value drives; each held value also
    /// lists this owner in its OwnerParameters.
    /// </summary>
    private Parameter owner;
    /// <summary>
    /// Holds the actual values in order, variables included; wrapped values are stored here
    /// unwrapped and matched to Wrappers by UniqueID.
    /// </summary>
    private AssignableReadOnlyDictionary val;
    private AssignableWrapperCollection _wrappers;

    /// <summary>
    /// Create One value for  the Assigned Parameter
    /// </summary>
    /// <param name="owner">Parameter which will hold this value</param>
    public ParameterValue(Parameter owner)
    {
        this.owner = owner;
        val = new AssignableReadOnlyDictionary();
        _wrappers = new AssignableWrapperCollection();
    }
    #region Private Methods

    /// <summary>
    /// Append the X values collections to the current dictionary collection
    /// </summary>
    /// <param name="assignables">Dictionary collection of assignables values</param>
    private void AppendX(IAssignableEnumerator assignables)
    {
        // The new values go in first so that val.Count - assignables.Count is the index of the
        // first appended item, e.g. 3 held plus 2 appended gives index 3.
        val.InsertRange(val.Count, assignables);
        for (int i = 0; i < assignables.Count; i++)
        {
            if (!assignables[i].OwnerParameters.Contains(owner)) assignables[i].OwnerParameters.Add(owner);
        }
        // The first values added to an unassigned parameter only flip the assign state and raise
        // no append event; later additions raise the event.
        if (owner.IsAssigned)
            owner.RaiseOnParameterValueAppendedToEvent(val.Count - assignables.Count, assignables.ToArray());
        else
            owner.SetAssignState(true);
    }

    /// <summary>
    /// Insert the X values collections at the specified index
    /// </summary>
    /// <param name="index">Index at which the values are inserted</param>
    /// <param name="assignables">Dictionary collection of assignables values</param>
    private void InsertX(int index, IAssignableEnumerator assignables)
    {
        val.InsertRange(index, assignables);
        for (int i = 0; i < assignables.Count; i++)
        {
            if (!assignables[i].OwnerParameters.Contains(owner)) assignables[i].OwnerParameters.Add(owner);
        }
        // Same rule as appending: inserting into an unassigned parameter sets the assign state
        // instead of raising the insert event.
        if (owner.IsAssigned)
            owner.RaiseOnParameterValueInsertedToEvent(index, assignables.ToArray());
        else
            owner.SetAssignState(true);
    }

    /// <summary>
    /// Removes the specified value from collection
    /// </summary>
    /// <param name="assignable">IAssignable value to be removed</param>
    private void RemoveX(IAssignable assignable)
    {
        // A value that is not held is ignored, with no state change and no event.
        int index = val.IndexOf(assignable);
        if (index != -1)
        {
            val[index].OwnerParameters.Remove(owner);
            val.RemoveAt(index);
            // Removing the last value returns the owner to the unassigned state before the event
            // is raised.
            if (val.Count == 0)
                owner.SetAssignState(false);

            // Removal events always pass index -1 and no items, so handlers cannot tell which
            // value went.
            owner.RaiseOnParameterValueRemovedFromEvent(-1, null);
        }
    }

    public void RemoveByUniqueIdX(string uniqueId)
    {
        if (val.Contains(uniqueId))
        {
            // The value is fetched before removal so its back-reference to this owner can still be
            // dropped afterwards.
            IAssignable ass = val[uniqueId];
            val.Remove(uniqueId);
            ass.OwnerParameters.Remove(owner);
            if (val.Count == 0)
                owner.SetAssignState(false);

            owner.RaiseOnParameterValueRemovedFromEvent(-1, null);
        }
    }

    /// <summary>
    /// Removes the value from collection at specified index
    /// </summary>
    /// <param name="index">Index of the value to be removed</param>
    private void RemoveAtX(int index)
    {
        IAssignable ass = val[index];
        if (ass.OwnerParameters.Contains(owner))
            ass.OwnerParameters.Remove(owner);
        val.RemoveAt(index);
        if (val.Count == 0) owner.SetAssignState(false);
        owner.RaiseOnParameterValueRemovedFromEvent(-1, null);
    }

    /// <summary>
    /// Removes a range of elements from the collection
    /// </summary>
    /// <param name="index">The zero-based starting index of the range to remove</param>
    /// <param name="count">Number of elements to remove in the range</param>
    private void RemoveRangeX(int index, int count)
    {
        // The range is copied first because after RemoveRange the removed items can no longer be
        // reached to detach this owner.
        AssignableReadOnlyDictionary temp = val.GetRange(index, count);
        val.RemoveRange(index, count);
        for (int i = 0; i < temp.Count; i++)
        {
            if (temp[i].OwnerParameters.Contains(owner)) temp[i].OwnerParameters.Remove(owner);
        }
        // Unlike the single-item removals, here the event is raised before the assign state is
        // cleared, so handlers still see the parameter as assigned.
        owner.RaiseOnParameterValueRemovedFromEvent(-1, null);
        if (val.Count == 0) owner.SetAssignState(false);

    }
    #endregion Private Methods
    #region Internal Methods

    /// <summary>
    /// Replaces all values without raising append or insert events; an empty input leaves the
    /// owner's assign state unchanged even though the old values were cleared.
    /// </summary>
    internal void AssignX(IAssignableEnumerator assignables)
    {
        if (val.Count > 0)
        {
            // Every old value is detached from this owner before the list is cleared so no value
            // keeps a stale owner reference.
            for (int i = 0; i < val.Count; i++)
            {             
                int index = val[i].OwnerParameters.IndexOf(owner);
                if (index > -1)
                {
                    val[i].OwnerParameters.RemoveAt(index);                  
                }
            }
            val.Clear();
        }
        if (assignables.Count > 0)
        {
            val.InsertRange(0, assignables);
            for (int i = 0; i < assignables.Count; i++)
            {
                if (!assignables[i].OwnerParameters.Contains(owner)) assignables[i].OwnerParameters.Add(owner);
            }
            owner.SetAssignState(true);
        }
    }

    /// <summary>
    /// Clears the value of the Parameter.
    /// </summary>
    public void Clear()
    {
        if (val.Count > 0)
        {
            for (int i = 0; i < val.Count; i++)
            {
                int index = val[i].OwnerParameters.IndexOf(owner);
                if (index > -1)
                {
                    val[i].OwnerParameters.RemoveAt(index);
                }
            }
            val.Clear();
            // Wrappers are cleared only when values exist; with no values the wrappers and assign
            // state are left as they are.
            _wrappers.Clear();
            owner.SetAssignState(false);
        }
    }

    /// <summary>
    /// Return the first Variable in the value, otherwise return null
    /// </summary>
    internal IVariable GetVariable
    {
        get
        {
            for (int i = 0; i < val.Count; i++)
			{
                if (val[i] is IVariable)
			    {
                    return val[i] as IVariable;
			    }
			}
            return null;
        }
    }
    #endregion Internal Methods
    #region IEnumerable implementation
    /// <summary>
    /// Gets the enumerator;
    /// </summary>
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return val.GetEnumerator();
    }

    /// <summary>
    /// Gets the Generic Enumerator object
    /// </summary>
    /// <returns>Generic Enumerator object</returns>
    public IEnumerator<IAssignable> GetEnumerator()
    {
        // Enumerates a snapshot array, so the collection may be changed while the caller is
        // iterating.
        return ((IEnumerable<IAssignable>)val.ToArray()).GetEnumerator();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets a value indicating whether this <see cref="T:ParameterValue"/> is equal to the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>
    /// True if values are same, otherwise false
    /// </returns>
    public bool IsEqual(ParameterValue value)
    {
        if (value == null)
            return false;
        // Equal means same count and every id of the other value found here; order is not
        // compared.
        if (value.Count != Count)
            return false;
        for (int i = 0; i < value.val.Count; i++)
        {
            if (!ContainsUniqueId(value.val[i].UniqueID))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Gets the index of the the specified Assignable value.
    /// </summary>
    /// <param name="assignable">The assignable.</param>
    /// <returns>Index of the specified value of -1 if it does not exist.</returns>
    public int IndexOf(IAssignable assignable)
    {
        return IndexOf(assignable.UniqueID);
    }

    /// <summary>
    /// Gets the index of the the specified Assignable value.
    /// </summary>
    /// <param name="uniqueId">UniqueId of the Assignable type.</param>
    /// <returns>Index of the specified value of -1 if it does not exist.</returns>
    public int IndexOf(string uniqueId)
    {
        return val.IndexOf(uniqueId);
    }
    #region with wrappers

    /// <summary>
    /// This method is only for IAssignableWrapper objects
    /// </summary>
    /// <param name="pvalue">ParameterValue collection</param>
    public void Append(ParameterValue pvalue)
    {
        if (pvalue == null)
            return;
        // AsDictionary replaces set variables by their values and leaves out unset ones, so the
        // plain values appended afterwards are resolved values, not variables.
        AssignableDictionary dict = pvalue.AsDictionary;
        for (int i = 0; i < pvalue.Wrappers.Count; i++)
        {
            AppendWrapper(pvalue.Wrappers[i]);
            // Wrapped items were already added through AppendWrapper and are removed here so they
            // are not appended a second time unwrapped.
            dict.Remove(pvalue.Wrappers[i].Assignable.UniqueID);
        }
        Append(dict);
    }

    /// <summary>
    /// Append the ienumerable values collection to the current ParameterValue collection
    /// </summary>
    /// <param name="assignables">Generic Enumerable collection of IAssignable values</param>
    public void Append(IEnumerable<IAssignable> assignables)
    {
        AssignableCollection collection = new AssignableCollection();
        foreach (IAssignable ass in assignables)
        {
            collection.Add(ass);
        }
        Append(collection);
    }

    /// <summary>
    /// Append the params values collection to the current ParameterValue collection
    /// </summary>
    /// <param name="assignables">collection of IAssignable values</param>
    public void Append(params IAssignable[] assignables)
    {
        AssignableCollection collection = new AssignableCollection();
        for (int i = 0; i < assignables.Length; i++)
        {
            collection.Add(assignables[i]);
        }
        Append(collection);
    }

    /// <summary>
    /// This method appends IAssignablewrapper or IAssignable values
    /// </summary>
    /// <param name="assignables">Wrapped or Unwrapped ienumerator assignables collection</param>
    public void AppendWithWrappers(IAssignableEnumerator assignables)
    {
        for (int i = 0; i < assignables.Count; i++)
        {
            AppendWithWrappers(assignables[i]);
        }
    }

    /// <summary>
    /// This method appends IAssignablewrapper or IAssignable values
    /// </summary>
    /// <param name="assignable">IAssignablewrapper/IAssignable values</param>
    public void AppendWithWrappers(IAssignable assignable)
    {
        if (assignable is IAssignableWrapper)
            AppendWrapper(assignable as IAssignableWrapper);
        else
            Append(assignable);
    }

    /// <summary>
    /// This method assign  IAssignablewrapper or IAssignable values to the parameterValue
    /// </summary>
    /// <param name="assignable">IAssignablewrapper/IAssignable value</param>
    public void AssignWithWrappers(IAssignable assignable)
    {
        if (assignable is IAssignableWrapper)
            owner.AssignWrappers(assignable as IAssignableWrapper);
        else
            owner.Assign(assignable);
    }

    /// <summary>
    /// This method assign  IAssignablewrapper or IAssignable values to the parameterValue
    /// </summary>
    /// <param name="assignables">Wrapped or Unwrapped ienumerator assignables collection</param>
    public void AssignWithWrappers(IAssignableEnumerator assignables)
    {
        if (assignables.Count > 0)
        {
            // The first item goes through the owner's assign so old values are replaced; the rest
            // are appended after it.
            AssignWithWrappers(assignables[0]);
            for (int i = 1; i < assignables.Count; i++)
            {
                AppendWithWrappers(assignables[i]);
            }
        }
    }

    /// <summary>
    /// insert the values at the specified index
    /// </summary>
    /// <param name="index">Index of ParameterValue Collection ObjectModel</param>
    /// <param name="assignables">IAssignable value</param>
    public void InsertWithWrappers(int index, IAssignableEnumerator assignables)
    {
        for (int i = 0; i < assignables.Count; i++)
        {
            // Each item goes one place after the previous one, so the input order is kept, e.g.
            // index 2 with three items fills positions 2, 3 and 4.
            InsertWithWrappers(index + i, assignables[i]);
        }
    }

    /// <summary>
    /// insert the values at the specified index
    /// </summary>
    /// <param name="index">Index of ParameterValue Collection ObjectModel</param>
    /// <param name="assignable">IAssignable value </param>
    public void InsertWithWrappers(int index, IAssignable assignable)
    {
        if (assignable is IAssignableWrapper)
            InsertWrapper(index, assignable as IAssignableWrapper);
        else
            Insert(index, assignable);
    }
    #endregion
    #region without wrappers
    /// <summary>
    /// Appends the IEnumerator of Items at the end of the current collection;
    /// </summary>
    /// <param name="assignables">IEnumerator object</param>
    public void Append(IAssignableEnumerator assignables)
    {
        AppendX(assignables);
    }

   
    /// <summary>
    /// Appends the IEnumerator of Items at the end of the current collection;
    /// </summary>
    /// <param name="assignableWrappers">IAssignableWrapper array</param>
    /// <exception cref="System.ArgumentNullException">assignableWrappers is a null reference.</exception>
    public void AppendWrapper(params IAssignableWrapper[] assignableWrappers)
    {
        if (assignableWrappers == null)
            throw new ArgumentNullException("assignableWrappers");
        AssignableCollection values=new AssignableCollection(assignableWrappers.Length);
        for (int i = 0; i < assignableWrappers.Length; i++)
        {
            values.Add(assignableWrappers[i].Assignable);
            // The wrapper is kept in Wrappers while only its inner Assignable is stored in the
            // value list.
            Wrappers.Add(assignableWrappers[i]);
        }
        AppendX(values);
    }

    /// <summary>
    /// Appends the IEnumerator of Items at the end of the current collection;
    /// </summary>
    /// <param name="assignableWrappers">IAssignableWrapperEnumerator object</param>
    /// <exception cref="System.ArgumentNullException">assignableWrappers is a null reference.</exception>
    public void AppendWrapper(IAssignableWrapperEnumerator assignableWrappers)
    {
        if (assignableWrappers == null)
            throw new ArgumentNullException("assignableWrappers");
        AssignableCollection values = new AssignableCollection(assignableWrappers.Count);
        for (int i = 0; i < assignableWrappers.Count; i++)
        {
            values.Add(assignableWrappers[i].Assignable);
            Wrappers.Add(assignableWrappers[i]);
        }
        AppendX(values);
    }

    /// <summary>
    /// Insert the element array of Values at the given index of current Value;
    /// </summary>
    /// <param name="index">Zero based index</param>
    /// <param name="assignables">assignables array</param>
    public void Insert(int index, params IAssignable[] assignables)
    {
        AssignableCollection values = new AssignableCollection(assignables.Length);
        for (int i = 0; i < assignables.Length; i++)
        {
            values.Add(assignables[i]);
        }
        Insert(index, values);
    }

    /// <summary>
    /// Insert the ienumerable of Values at the given index of current Value;
    /// </summary>
    /// <param name="index">Zero based index</param>
    /// <param name="assignables"> assignables ienumerable </param>
    public void Insert(int index, IEnumerable<IAssignable> assignables)
    {
        AssignableCollection collection = new AssignableCollection();
        foreach (IAssignable ass in assignables)
        {
            collection.Add(ass);
        }
        Insert(index, collection);
    }

    /// <summary>
    /// Insert the IAssignableEnumerator of Values at the given index of current Value;
    /// </summary>
    /// <param name="index">Zero based index</param>
    /// <param name="assignables">IAssignableEnumerator object</param>
    public void Insert(int index, IAssignableEnumerator assignables)
    {
        InsertX(index, assignables);
    }

    /// <summary>
    /// Insert the IAssignableWrapper array of Values at the given index of current Value;
    /// </summary>
    /// <param name="index">Zero based index</param>
    /// <param name="assignableWrappers">IAssignableWrapper array object</param>
    public void InsertWrapper(int index, params IAssignableWrapper[] assignableWrappers)
    {
        if (assignableWrappers == null)
            throw new ArgumentNullException("assignableWrappers");
        AssignableCollection values = new AssignableCollection(assignableWrappers.Length);
        for (int i = 0; i < assignableWrappers.Length; i++)
        {
            values.Add(assignableWrappers[i].Assignable);
            Wrappers.Add(assignableWrappers[i]);
        }
        InsertX(index, values);
    }

    /// <summary>
    /// Insert the IAssignableWrapperEnumerator of Values at the given index of current Value;
    /// </summary>
    /// <param name="index">Zero based index</param>
    /// <param name="assignableWrappers">IAssignableWrapperEnumerator object</param>
    public void InsertWrapper(int index, IAssignableWrapperEnumerator assignableWrappers)
    {
        if (assignableWrappers == null)
            throw new ArgumentNullException("assignableWrappers");
        AssignableCollection values = new AssignableCollection(assignableWrappers.Count);
        for (int i = 0; i < assignableWrappers.Count; i++)
        {
            values.Add(assignableWrappers[i].Assignable);
            Wrappers.Add(assignableWrappers[i]);
        }
        InsertX(index, values);
    }

    /// <summary>
    /// Removes the first occurrence of a specific value from the current collection
    /// </summary>
    /// <param name="assignable">The value.</param>
    public void Remove(IAssignable assignable)
    {
        // Removal on an unassigned parameter throws rather than doing nothing.
        if (!owner.IsAssigned)
            throw new ParameterNotAssignedException("Cannot perform this operation on an unassigned parameter.");
        if (assignable == null) return;
        if (Wrappers.Contains(assignable.UniqueID)) Wrappers.Remove(assignable.UniqueID);
        RemoveX(assignable);
    }

    /// <summary>
    /// Removes the element at the  at the specified index.
    /// </summary>
    /// <param name="index">Zero-based index of the element</param>
    public void RemoveAt(int index)
    {
        if (!owner.IsAssigned)
            throw new ParameterNotAssignedException("Cannot perform this operation on an unassigned parameter.");
        // The indexer resolves variables to their values, so the wrapper lookup uses the resolved
        // item's UniqueID.
        if (Wrappers.Contains(this[index].UniqueID)) Wrappers.Remove(this[index].UniqueID);
        RemoveAtX(index);
    }

    /// <summary>
    /// Removes a range of elements from the collection
    /// </summary>
    /// <param name="index">The zero-based starting index of the range to remove</param>
    /// <param name="count">Number of elements to remove in the range</param>
    public void RemoveRange(int index, int count)
    {
        if (!owner.IsAssigned)
            throw new ParameterNotAssignedException("Cannot perform this operation on an unassigned parameter.");
        for (int i = index + count, j = index; j < i; j++)
        {
            // Stops scanning as soon as no wrappers remain, since none can match.
            if (Wrappers.Count == 0) break;
            if (Wrappers.Contains(this[j].UniqueID))
                Wrappers.Remove(this[j].UniqueID);
        }
        RemoveRangeX(index, count);
    }

    public void RemoveByUniqueIdWithWrappers(string uniqueId)
    {
        if (val.Contains(uniqueId))
        {
            RemoveByUniqueId(uniqueId);
            return;
        }
        // When the id is not a held value it is tried as a wrapper key, and the wrapped item is
        // removed through the Assignable's Key.
        for (int i = 0; i < Wrappers.Count; i++)
        {
            if (Wrappers[i].Key.Equals(uniqueId))
            {
                RemoveByUniqueId(Wrappers[i].Assignable.Key as string);
                return;
            }
        }
    }

    public void RemoveByUniqueId(string uniqueId)
    {
        if (!owner.IsAssigned)
            throw new ParameterNotAssignedException("Cannot perform this operation on an unassigned parameter.");
        if (Wrappers.Contains(uniqueId)) Wrappers.Remove(uniqueId);        
        RemoveByUniqueIdX(uniqueId);
    }

    /// <summary>
    /// Determines whether the  contains a specific value.
    /// </summary>
    /// <param name="assignable">The value.</param>
    /// <returns>
    /// 	<c>true</c> if [contains] [the specified value]; otherwise, <c>false</c>.
    /// </returns>
    public bool Contains(IAssignable assignable)
    {
        return val.Contains(assignable);
    }

    /// <summary>
    /// Determines whether the  contains a specific value.
    /// </summary>
    /// <param name="uniqueId">The unique id of the value.</param>
    /// <returns>
    /// 	<c>true</c> if [contains] [the specified value]; otherwise, <c>false</c>.
    /// </returns>
    public bool ContainsUniqueId(string uniqueId)
    {
        return val.Contains(uniqueId);
    }

    public bool IsWrapped(int index)
    {
        if (!owner.IsAssigned)
            throw new ParameterNotAssignedException("Cannot perform this operation on an unassigned parameter.");
        if(index < 0)
            throw new IndexOutOfRangeException(Runtime.Base.Exceptions.CollectionExceptionStrings.NonNegativeIndex(index));
        if (index > Count - 1)
            throw new IndexOutOfRangeException(Runtime.Base.Exceptions.CollectionExceptionStrings.IndexOutOfRange(index, Count));
        if (!owner.IsAssigned)
            throw new ParameterNotAssignedException("Cannot perform this operation on an unassigned parameter.");
        // The indexer resolves variables, so a variable is checked by the UniqueID of its current
        // value.
        return Wrappers.Contains(this[index].UniqueID);
    }
    #endregion
    #endregion Public Methods
    #region Properties
    /// <summary>
    /// Gets the list of variables from the current value
    /// </summary>
    /// <value>The variables object</value>
    public VariableDictionary GetVariables
    {
        get
        {
            VariableDictionary dict = new VariableDictionary();
            for (int i = 0; i < val.Count; i++)
			{
                if (val[i] is IVariable)
			    {
                    dict.Add(val[i] as IVariable);
			    }
			}
            return dict;
        }
    }

    public AssignableCollection GetValuesWithWrappers
    {
        get
        {
            AssignableCollection values = new AssignableCollection(Count);
            for (int i = 0; i < Count; i++)
            {
                // A wrapper is returned in place of the plain value only when the wrapper itself
                // is an IAssignable; otherwise the plain value is used.
                if (Wrappers != null && Wrappers.Contains(this[i].UniqueID))
                {
                    IAssignableWrapper wrap = Wrappers[this[i].UniqueID];
                    if (wrap is IAssignable)
                    {
                        values.Add(wrap as IAssignable);
                        continue;
                    }
                }
                values.Add(this[i]);
            }
            return values;
        }
    }

    /// <summary>
    /// Returns the internal list itself, so changes made through it bypass owner tracking and
    /// events.
    /// </summary>
    public IAssignableEnumerator GetActualValues
    {
        get
        {
            return val;
        }
    }

    public IAssignable[] AsActualIAssignableArray
    {
        get
        {
            return GetActualValues.ToArray();
        }
    }

    /// <summary>
    /// This property will get true if any variable is assigned to the value.
    /// </summary>
    public bool IsVariableAssigned
    {
        get
        {
            for (int i = 0; i < val.Count; i++)
			{
			    if(val[i] is IVariable)
                {
                    return true;
                }
			}
            return false;
        }
    }

    /// <summary>
    /// Reading resolves a variable to its current value, but setting writes the raw slot with no
    /// owner tracking, wrapper update or event.
    /// </summary>
    public IAssignable this[int index]
    {
        get
        {
            if (val[index] is IVariable)
                return (val[index] as IVariable).Value;
            return val[index];
            
        }
        set
        {
            val[index] = value;
        }
    }

    public IAssignable this[string uniqueId]
    {
        get
        {
            if (val.Contains(uniqueId))
                return val[uniqueId];
            return null;
        }
    }

    /// <summary>
    /// Gets the number of elements contained in the current Values collection.
    /// </summary>
    public int Count
    {
        get { return val.Count; }
    }
    #region Properties
    /// <summary>
    /// Returns this ParameterValue as a AssignableCollection object. 
    /// If there are any variable values set , retrieves the values from the Variables. 
    /// <remarks>If the collection includes Variable and parameterValueType is not CustomType then only Variable values 
    /// are assigned to the collection</remarks>
    /// </summary>
    public AssignableCollection AsCollection
    {
        get
        {
            AssignableCollection collection = new AssignableCollection(val.Count);
            for (int i = 0; i < val.Count; i++)
            {
                // Unset variables are left out, so the result can be shorter than Count.
                if (val[i] is IVariable)
                {
                    IVariable variable=val[i] as IVariable;
                    if(variable.IsSet)
                        collection.Add(variable.Value);
                }
                else
                    collection.Add(val[i]);
            }
            return collection;
        }
    }

    /// <summary>
    /// Returns this ParameterValue as a AssignableDictionary object. 
    /// If there are any variable values set , retrieves the values from the Variables. 
    /// <remarks>If the collection includes Variable and parameterValueType is not CustomType then only Variable values 
    /// are assigned to the collection</remarks>
    /// </summary>
    public AssignableDictionary AsDictionary
    {
        get
        {
            AssignableDictionary dict = new AssignableDictionary(val.Count);
            for (int i = 0; i < val.Count; i++)
            {
                if (val[i] is IVariable)
                {
                    IVariable variable = val[i] as IVariable;
                    if(variable.IsSet)
                        dict.Add(variable.Value);
                }
                else
                    dict.Add(val[i]);
            }
            return dict;
        }
    }

    public AssignableReadOnlyDictionary AsReadOnlyDictionary
    {
        get 
        {
            return val; 
        }
    }

    /// <summary>
    /// Returns this ParameterValue as a IAssignable[] object. 
    /// If there are any variable values set , retrieves the values from the Variables. 
    /// <remarks>If the collection includes Variable and parameterValueType is not CustomType then only Variable values 
    /// are assigned to the collection</remarks>
    /// </summary>
    public IAssignable[] AsIAssignableArray
    {
        get
        {
            return AsCollection.ToArray();
        }
    }

    /// <summary>
    /// Returns this ParameterValue as a IAssignable object. 
    /// If there are only one value is assigned then return the value.
    /// <remarks>If the collection includes Variable and parameterValueType is not CustomType then only Variable values 
    /// are assigned to the collection</remarks>
    /// </summary>
    public IAssignable AsIAssignable
    {
        get
        {
            // Only the first value is returned; further values are ignored.
            if (val.Count == 0)
                return null;
            else if (val[0] is IVariable)
                return (val[0] as IVariable).Value;
            else
                return val[0];
        }
    }

    /// <summary>
    /// Returns this ParameterValue as a AssignableWrapperCollection object. 
    /// <remarks>If any IVariable value assign to the value collection, above method AsCollection should be 
    /// used instead of this method.</remarks>
    /// </summary>
    public AssignableWrapperCollection Wrappers
    {
        get
        {
            return _wrappers;
        }
    }

    /// <summary>
    /// Gets the string value at index 0, if it is of type StaticString.
    /// </summary>
    public string AsString
    {
        get
        {
            // Throws when the value list is empty; the cast result depends on StaticString's
            // conversion when the item is not a StaticString.
            if (val[0] is IVariable)
                return (string)(((IVariable)val[0]).Value as StaticString);
            else
                return (string)(val[0] as StaticString);
        }
    }

    /// <summary>
    /// Gets the double value at index 0, if it is of type StaticNumber.
    /// </summary>
    public double AsDouble
    {
        get
        {
            if (val[0] is IVariable)
                return (double)(((IVariable)val[0]).Value as StaticNumber);
            else
                return (double)(val[0] as StaticNumber);
        }
    }

    /// <summary>
    /// Gets the int value at index 0, if it is of type StaticNumber.
    /// </summary>
    public int AsInt
    {
        get
        {
            if (val[0] is IVariable)
                return (int)(((IVariable)val[0]).Value as StaticNumber);
            else
                return (int)(val[0] as StaticNumber);
        }
    }
    #endregion
    #endregion Properties
}
