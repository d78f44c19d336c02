/*
 * Tests each value of every assigned parameter of an IParameterized object with a caller-supplied
 * predicate, and either collects the matches or swaps each one for a replacement from a second
 * delegate. Values are read from the parameter's live read-only dictionary, so a variable is
 * tested as itself, not through its Value. With recursive set, any value that is itself
 * IParameterized is walked the same way, depth first.
 */
using System;
using System.Collections.Generic;


namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    internal class TypeSearcher
    {
        /// <summary>
        /// Searches a type within the specified object for the specified parameter
        /// </summary>
        /// <param name="obj">Objects that implements the IParameterized interface</param>
        public static AssignableCollection Search(IParameterized obj, TypeCompareMethod typeComparer, bool recursive)
        {
            // A null object or comparer returns this empty collection instead of throwing.
            AssignableCollection collection = new AssignableCollection();
            if (obj == null || typeComparer == null)
                return collection;
            for (int i = 0; i < obj.Parameters.Count; i++)
            {
                if (obj.Parameters[i].IsAssigned)
                {
                    AssignableReadOnlyDictionary pValue = obj.Parameters[i].Value.AsReadOnlyDictionary;
                    for (int j = 0; j < pValue.Count; j++)
                    {
                        if (typeComparer(pValue[j]))
                            collection.Add(pValue[j]);
                        // A match that is also IParameterized comes before its own nested matches:
                        // for values [A, B] where both match and B holds a matching C, the result
                        // is [A, B, C].
                        if (recursive && pValue[j] is IParameterized)
                            collection.InsertRange(collection.Count, Search(pValue[j] as IParameterized, typeComparer, recursive));
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Replaces the Assignable objects matched by the type comparer
        /// </summary>
        public static void Replace(IParameterized obj, TypeCompareMethod typeComparer, TypeReplaceMethod typeReplaceMethod, bool recursive)
        {
            if (obj == null || typeComparer == null || typeReplaceMethod == null)
                return;
            for (int i = 0; i < obj.Parameters.Count; i++)
            {
                if (obj.Parameters[i].IsAssigned)
                {
                    AssignableReadOnlyDictionary pValue = obj.Parameters[i].Value.AsReadOnlyDictionary;
                    for (int j = 0; j < pValue.Count; j++)
                    {
                        if (typeComparer(pValue[j]))
                        {
                            IAssignable newAssignable;
                            bool cont = typeReplaceMethod(pValue[j], out newAssignable);
                            if(newAssignable == null)
                                throw new InvalidOperationException("TypeReplaceMethod method returned null in argument 'newAssignable'");
                            // Removing and reinserting at j keeps the position. pValue is the same
                            // live dictionary, so pValue[j] now holds the replacement, and the
                            // recursive step below descends into it.
                            obj.Parameters[i].Value.RemoveAt(j);
                            obj.Parameters[i].Value.Insert(j, newAssignable);
                            // A false result ends only this call; during recursion the caller's
                            // loop goes on with its remaining values.
                            if (!cont)
                                return;
                        }
                        if (recursive && pValue[j] is IParameterized)
                            Replace(pValue[j] as IParameterized, typeComparer, typeReplaceMethod, recursive);
                    }
                }
            }
        }
    }
}
