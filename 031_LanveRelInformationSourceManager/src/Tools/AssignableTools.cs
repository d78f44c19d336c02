/*
 * Extension helpers for Prism question-composition objects: null and dimension-kind checks on
 * members, structural equality of assignables, dead-dimension detection, caption access,
 * de-duplication and XML round-tripping of assignable collections. Write and Read must be paired:
 * Write emits an element named by the caller with two flag attributes, and Read reads those flags
 * back to set up the same serialization context. That context comes from the document manager's
 * SCMAP for a given ssid and datasource id. Both methods temporarily override its
 * IsSharingCustomMetadata flag and restore the previous value afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Tools;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace LanveRel.InformationSourceManager.Tools
{
    public static class AssignableTools
    {
        /// <summary>
        /// True for a null reference, for a member with a second fixed name in any dimension, or
        /// for a member with the first fixed name only when its parent dimension is a time
        /// dimension.
        /// </summary>
        public static bool IsNull(this IMember m)
        {
            return m == null || (IsDateTime(m) && m.Name == "B05AF705BB8D449bB44528D7B791A699") ||
                                 m.Name == "A56A9FC261A143a48F6019F602ABF409";
        }

        /// <summary>
        /// Collects the slicers that Collections.Drill visits starting at slicer; children of a
        /// slicer are the ISlicer values of its input parameter, so a missing or unassigned input
        /// parameter ends that branch.
        /// </summary>
        public static IEnumerable<ISlicer> Drill(this ISlicer slicer)
        {
            List<ISlicer> slicers = new List<ISlicer>();
            // The filter accepts every slicer, so each visited node is added to the result list.
            Prism.Runtime.Base.Tools.Collections.Drill(slicer, s => slicers.Add(s), 
                         s => true, 
                         s => s.InputParameter != null && s.InputParameter.IsAssigned ? s.InputParameter.Value.OfType<ISlicer>() : Enumerable.Empty<ISlicer>());
            return slicers;
        }

        public static bool IsMeasure(this IDimension d)
        {
            return d.DimensionType == DimensionTypes.Measure;
        }

        public static bool IsMeasure(this IMemberExpression m)
        {
            return m.ParentDimension.DimensionType == DimensionTypes.Measure;
        }

        public static bool IsDateTime(this IMemberExpression m)
        {
            return LanveRel.InformationSourceManager.Dimensions.DimensionSettings.IsTimeDimension(m.ParentDimension);
        }

        public static bool IsNumeric(this IMemberExpression m)
        {
            return LanveRel.InformationSourceManager.Dimensions.DimensionSettings.IsNumericDimension(m.ParentDimension);
        }

        /// <summary>
        /// Order-sensitive comparison: two nulls are equal, one null is not, and otherwise lengths
        /// must match and each pair at the same index must pass IsEqual; [x, y] against [y, x]
        /// fails unless x equals y.
        /// </summary>
        public static bool IsEqual(IEnumerable<IAssignable> a, IEnumerable<IAssignable> b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            // Materialized once so the lengths can be compared and elements indexed without
            // enumerating the sequences again.
            IAssignable[] aa = a.ToArray();
            IAssignable[] bb = b.ToArray();

            if (aa.Length != bb.Length) return false;
            for (int i = 0; i < aa.Length; i++)
            {
                if (!IsEqual(aa[i], bb[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// Runtime types must match exactly. For parameterized objects the parameters are compared
        /// by position on value type, name, value count and each value recursively; a mismatch
        /// returns false, otherwise control falls through to the type-specific check below.
        /// </summary>
        public static bool IsEqual(IAssignable a, IAssignable b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;
            if (a.GetType() != b.GetType()) return false;
            if (a is IParameterized)
            {
                IParameterized pa = ((IParameterized)a);
                IParameterized pb = ((IParameterized)b);
                if (pa.Parameters.Count != pb.Parameters.Count) return false;
                for (int i = 0; i < pa.Parameters.Count; i++)
                {
                    if (pa.Parameters[i].ValueType != pb.Parameters[i].ValueType) return false;
                    if (pa.Parameters[i].Name != pb.Parameters[i].Name) return false;
                    if (pa.Parameters[i].Value.Count != pb.Parameters[i].Value.Count) return false;

                    for (int j = 0; j < pa.Parameters[i].Value.Count; j++)
                    {
                        if (!IsEqual(pa.Parameters[i].Value[j], pb.Parameters[i].Value[j])) return false;
                    }
                }
            }
            
            // Branches are tested in this order, so a type matching several of them is compared by
            // the first match only.
            if (a is StaticString)
            {
                return a.ToString().Equals(b.ToString());
            }
            else if (a is StaticNumber)
            {
                // Uses double.Equals, so two NaN values compare equal here.
                return ((double)(StaticNumber)a).Equals((double)(StaticNumber)b);
            }
            else if (a is StaticBoolean)
            {
                return ((bool)(StaticBoolean)a).Equals((bool)(StaticBoolean)b);
            }
            else if (a is IDimension || a is ILevel)
            {
                // Dimensions and levels count as equal only when they are the same instance.
                return a == b;
            }
            else if (a is IFunction) // should compare name only since parameters are compared in general section
            {
                return a.Name.Equals(b.Name);
            }
            else if (a is IMemberExpression)
            {
                return a.UniqueID.Equals(b.UniqueID);
            }
            else if (a is Set)
            {
                var sa = ((Set)a);
                var sb = ((Set)b);
                // Sets are compared through their slicers, recursing into IsEqual, which again
                // compares the slicer's parameters.
                return IsEqual(sa.Slicer, sb.Slicer);
            }
            else if (a is ISlicer)
            {
                return true; // general parameters were compared
            }
            else
            {
                // Every other assignable is compared by UniqueID.
                return a.UniqueID.Equals(b.UniqueID);
            }
        }

        /// <summary>
        /// Walks the assignable with an IDimension seeker and records any dimension flagged
        /// IsDeadDimension; true if at least one was found anywhere inside.
        /// </summary>
        public static bool IsDead(this IAssignable a)
        {
            IDimension deadDimension = null;
            Prism.Libraries.QuestionComposition.Tools.IAssignableSeeker<IDimension>
                seeker = new Prism.Libraries.QuestionComposition.Tools.IAssignableSeeker<IDimension>((d, args) => { if (d.IsDeadDimension) deadDimension = d; }, true);
            seeker.Drill(a, new object[0]);
            return deadDimension != null;
        }

        /// <summary>
        /// Returns the caption for member expressions, levels, dimensions, slicers and sets, and
        /// null for any other assignable.
        /// </summary>
        public static string GetCaption(this IAssignable a)
        {
            if (a is IMemberExpression)
            {
                return ((IMemberExpression)a).Caption;
            }
            else if (a is ILevel)
            {
                return ((ILevel)a).Caption;
            }
            else if (a is IDimension)
            {
                return ((IDimension)a).Caption;
            }
            else if (a is ISlicer)
            {
                return ((ISlicer)a).Caption;
            }
            else if (a is Set)
            {
                return ((Set)a).Caption;
            }
            return null;
        }

        /// <summary>
        /// Only member expressions, slicers and sets accept a caption; levels, dimensions and all
        /// other types throw NotImplementedException. The return value is null.
        /// </summary>
        public static string SetCaption(this IAssignable a, string caption)
        {
            if (a is IMemberExpression)
            {
                ((IMemberExpression)a).Caption = caption;
            }
            else if (a is ISlicer)
            {
                ((ISlicer)a).Caption = caption;
            }
            else if (a is Set)
            {
                ((Set)a).Caption = caption;
            }
            else
            {
                throw new NotImplementedException();
            }
            return null;
        }

        /// <summary>
        /// A null input yields an empty list. Elements with the same UniqueID are merged by
        /// Distinct, which keeps the first occurrence; each UniqueID must be non-null.
        /// </summary>
        public static IEnumerable<T> DistinctById<T>(this IEnumerable<T> input) where T : IAssignable
        {
            if (input == null)
                return new List<T>(0);
            return input.Distinct(new Prism.Runtime.Base.Tools.Collections.EqualityComparerImp<T>((a, b) => a.UniqueID.Equals(b.UniqueID), a => a.UniqueID.GetHashCode()));
        }

        /// <summary>
        /// Same as DistinctById but keyed on Caption, so each element needs a non-null caption.
        /// </summary>
        public static IEnumerable<T> DistinctByCaption<T>(this IEnumerable<T> input) where T : IMetadataElement
        {
            if (input == null)
                return new List<T>(0);
            return input.Distinct(new Prism.Runtime.Base.Tools.Collections.EqualityComparerImp<T>((a, b) => a.Caption.Equals(b.Caption), a => a.Caption.GetHashCode()));
        }

        /// <summary>
        /// Copies the sequence into an AssignableCollection and delegates to the enumerator
        /// overload.
        /// </summary>
        public static void Write(XmlTextWriter writer, string name, IEnumerable<IAssignable> assignables, string ssid, bool clearMetadataBeforeWrite)
        {
            PrismNullArgumentException.VerifyNotNull(assignables, "assiganbles");
            var collection = new AssignableCollection();
            assignables.ForEach(iass => collection.Add(iass));
            Write(writer, name, collection, ssid, clearMetadataBeforeWrite);
        }

        /// <summary>
        /// Writes the element with both flags set to "1" so Read treats the content as non-shared
        /// and cleared.
        /// </summary>
        public static void Write(XmlTextWriter writer, string name, IAssignableEnumerator assignables, string ssid, bool clearMetadataBeforeWrite)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
            PrismNullArgumentException.VerifyNotNull(assignables, "assignables");

            writer.WriteStartElement(name);
            writer.WriteAttributeString("NonSharedCustomMetadata", "1"); //clear everything when read by default
            writer.WriteAttributeString("ClearedMetadata", "1");

            // With only attributes written, WriteEndElement closes the element as empty, and Read
            // then sees an empty element and returns null.
            if (assignables.Count == 0)
            {
                writer.WriteEndElement();
                return;
            }

            // Only the first assignable's datasource id selects the serialization context, and the
            // whole collection is written through it.
            string datasourceId = DataSourceDocument.GetDatasourceId(assignables[0]);
            if (string.IsNullOrEmpty(datasourceId))
            {
                writer.WriteEndElement();
                return;
            }

            AssignableCollectionWriter colWriter = new AssignableCollectionWriter();
            var serializationContext = InformationSourceManagerDocument.GetManager().SCMAP.Get(ssid, datasourceId);
            bool issc = serializationContext.IsSharingCustomMetadata;
            // Forced to false during the write to match the NonSharedCustomMetadata attribute;
            // restored from issc at the end.
            serializationContext.IsSharingCustomMetadata = false;

            // Clearing first means the context starts without slicers or calculated members from
            // earlier writes.
            if (clearMetadataBeforeWrite)
            {
                serializationContext.ClearAllSlicers();
                serializationContext.ClearAllCalculatedMembers();
            }

            colWriter.Write(assignables, writer, serializationContext, SerializationType.Data);

            writer.WriteEndElement();

            serializationContext.IsSharingCustomMetadata = issc;
        }

        /// <summary>
        /// The reader must be on the element named name. An empty element is consumed and gives
        /// null, not an empty collection; otherwise the data source must exist or
        /// DataSourceNotFoundException is thrown.
        /// </summary>
        public static IAssignableEnumerator Read(XmlTextReader reader, string name, string datasourceId, string ssid, bool clearMetadataBeforeRead)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            DeserializationException.VerifyNode(reader, name);

            if (reader.IsEmptyElement) { reader.Read(); return null; }

            // A missing attribute compares unequal to "1", so the flag is false and the context is
            // set to share custom metadata.
            bool isNonSharedCustomMetadata = reader.GetAttribute("NonSharedCustomMetadata") == "1";
            bool isClearedMetadata = reader.GetAttribute("ClearedMetadata") == "1";
            reader.Read(); // move to the child

            var document = InformationSourceManagerDocument.GetManager();
            var ds = document.GetDataSource(datasourceId);
            if (ds == null) throw DataSourceNotFoundException.Generate(datasourceId);

            var col = new AssignableCollectionReader(ds.Parent.UalSession, ds.DataSource.Name);
            var serializationContext = InformationSourceManagerDocument.GetManager().SCMAP.Get(ssid, datasourceId);
            bool issc = serializationContext.IsSharingCustomMetadata;
            serializationContext.IsSharingCustomMetadata = !isNonSharedCustomMetadata;

            // Clearing happens only when the caller asks for it and the element was written with
            // ClearedMetadata="1".
            if (clearMetadataBeforeRead)
            {
                if (isClearedMetadata)
                {
                    serializationContext.ClearAllSlicers();
                    serializationContext.ClearAllCalculatedMembers();
                }
            }

            IAssignableEnumerator e = (IAssignableEnumerator)col.Read(reader, serializationContext);
            // One more Read after the collection, as on the empty-element path, to move past this
            // element's closing node.
            reader.Read();

            serializationContext.IsSharingCustomMetadata = issc;

            return e;
        }

        /// <summary>
        /// Wraps the single assignable in a one-item collection; metadata is kept unless
        /// clearMetadataBeforeWrite is set.
        /// </summary>
        public static void WriteAssignable(this XmlTextWriter writer, string name, IAssignable assiganble, string ssid, bool clearMetadataBeforeWrite = false)
        {
            PrismNullArgumentException.VerifyNotNull(assiganble, "assiganble");
            var collection = new AssignableCollection(1);
            collection.Add(assiganble);
            Write(writer, name, collection, ssid, clearMetadataBeforeWrite);
        }

        /// <summary>
        /// Returns the first assignable read, or null when the element was empty or held no items;
        /// any further items are dropped.
        /// </summary>
        public static IAssignable ReadAssignable(this XmlTextReader reader, string name, string datasourceId, string ssid, bool clearMetadataBeforeRead = false)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            DeserializationException.VerifyNode(reader, name);
            IAssignableEnumerator e = Read(reader, name, datasourceId, ssid, clearMetadataBeforeRead);
            return (e == null || e.Count == 0 ? null : e[0]);
        }

    }
}
