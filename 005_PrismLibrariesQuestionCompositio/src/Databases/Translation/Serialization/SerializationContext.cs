/*
 * Carries state used while serializing: a map from ISqlTable to an integer, and a counter that
 * issues increasing integer IDs.
 */
using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Serialization
{
    internal class SerializationContext
    {
        private Dictionary<ISqlTable, Int32> tables;
        private Int32 nextID = Int32.MinValue;

        public SerializationContext()
        {
            this.tables = new Dictionary<ISqlTable, Int32>();
        }

        public Dictionary<ISqlTable, Int32> Tables
        {
            get
            {
                return this.tables;
            }
        }

        /// <summary>
        /// Returns the current value and then advances it, so the first call gives Int32.MinValue
        /// (-2147483648) and the second -2147483647.
        /// </summary>
        public Int32 GetNextID()
        {
            Int32 result = nextID;
            nextID += 1;

            return result;
        }
    }
}
