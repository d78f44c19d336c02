/*
 * Pairs a required slicer with a collection of slicers that gives the aggregation scope. The
 * constructor and the Slicer setter both throw ArgumentNullException on null. Scope starts empty
 * and changes only through the collection its getter returns. Clone builds a new instance with the
 * same slicer and fills a separate, new collection from this one's entries.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Used to choose scope of aggregation:  AGG([column],[scope])
    /// </summary>
    public class ScopeInfo
    {
        private ISlicer slicer;
        private SlicerCollection scope;

        public ScopeInfo(ISlicer slicer)
        {
            if (null == slicer)
            {
                throw new ArgumentNullException("slicer");
            }
            this.slicer = slicer;
            this.scope = new SlicerCollection();
        }


        public ISlicer Slicer
        {
            get
            {
                return this.slicer;
            }
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                this.slicer = value;
            }
        }

        public SlicerCollection Scope
        {
            get
            {
                return this.scope;
            }
        }

        public ScopeInfo Clone()
        {
            ScopeInfo scopeInfo = new ScopeInfo(this.Slicer);
            scopeInfo.Scope.AddRange(this.Scope);
            return scopeInfo;
        }
    }
}
