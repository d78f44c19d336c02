/*
 * Holds DimensionField items in a list and exposes them for enumeration, indexing and
 * serialization. The copy constructor clones every field through DimensionField's copy
 * constructor, so a copy can be edited independently of its source. Removal relies on List.Remove.
 * DimensionField does not override Equals, so an item is matched by reference, not by its values.
 */
using System.Collections;

using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Serialization;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class DimensionFieldCollection : ISerializableEnumerator, IEnumerable<DimensionField>
    {
        private List<DimensionField> dimensionFields;
        public DimensionFieldCollection():base()
        {
            dimensionFields = new List<DimensionField>();
        }
        
        /// <summary>
        /// A null source yields an empty collection instead of throwing.
        /// </summary>
        public DimensionFieldCollection(DimensionFieldCollection source)
        {
            dimensionFields = new List<DimensionField>();
            if (source != null)
                for (int i = 0; i < source.Count; i++)
                {
                    this.Add(new DimensionField(source[i]));
                }
        }

        #region IEnumerable<DimensionField> Members

        public System.Collections.Generic.IEnumerator<DimensionField> GetEnumerator()
        {
            return dimensionFields.GetEnumerator();
        }

        #endregion

        #region DataSource Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator)dimensionFields.GetEnumerator();
        }


        public void Add(DimensionField dimensionField)
        {
            dimensionFields.Add(dimensionField);
        }

        /// <summary>
        /// Each item removes only its first matching occurrence in this collection. Passing this
        /// collection itself would change the list while enumerating it, and the List enumerator
        /// throws InvalidOperationException in that case.
        /// </summary>
        public void RemoveAll(IEnumerable<DimensionField> dimensionFields)
        {
            foreach (var dimensionField in dimensionFields)
                this.Remove(dimensionField);
        }

        public bool Remove(DimensionField dimensionField)
        {
            return dimensionFields.Remove(dimensionField);
        }

        public DimensionField this[int index]
        {
            get { return dimensionFields[index]; }
            set { dimensionFields[index] = value; }
        }

        #endregion

        #region ISerializableEnumerator Members

        /// <summary>
        /// The serialization interface gets read-only access by index. Writing by index is only
        /// possible through the public indexer.
        /// </summary>
        ISerializable ISerializableEnumerator.this[int index]
        {
            get { return dimensionFields[index]; }
        }

        public int Count
        {
            get { return dimensionFields.Count; }
        }

        #endregion
    }
}
