/*
 * Attaches data-bound styles to matrix ranges by evaluating visual formats against the values of
 * each tuple. The constructor collects formats per metadata ID from the report's row and column
 * sets. AddValue stores measure values and dimension members per tuple key, and AddRange records
 * ranges per tuple key and caches a DataFormatter for the metadata affecting each range. Iterate
 * must run after those calls: for each recorded range it makes the range's tuple the current state
 * and asks the formatter for a style, which reads tuple values back through ResolveValue. Dispose
 * releases the cached formatters afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Runtime.Base;

using System.Globalization;

namespace LanveRel.GridServices
{
    internal class DataFormattingIterator
    {
        private Report _report;
        private DataSource _dsource;
        /// <summary>
        /// Tuple key -&gt; every range recorded for it, paired with the metadata affecting it,
        /// which may be null.
        /// </summary>
        private Dictionary<string, List<KeyValuePair<IAssignable, IMatrixRange>>> _ranges = new Dictionary<string, List<KeyValuePair<IAssignable, IMatrixRange>>>();
        /// <summary>
        /// Tuple key -&gt; measure unique ID -&gt; measure and its value; ResolveValue reads
        /// numeric references from here.
        /// </summary>
        private Dictionary<string, Dictionary<string, KeyValuePair<IMember, double?>>> _map = new Dictionary<string, Dictionary<string, KeyValuePair<IMember, double?>>>();
        
        /// <summary>
        /// Tuple selected by MoveToTuple; null when no tuple matched, which makes ResolveValue
        /// return null.
        /// </summary>
        private Dictionary<string, KeyValuePair<IMember, double?>> _currTuple;
        
        /// <summary>
        /// Tuple key -&gt; dimension caption -&gt; member, used to resolve dimension references.
        /// </summary>
        private Dictionary<string, Dictionary<string, IMember>> _mapMembers = new Dictionary<string, Dictionary<string, IMember>>();
        
        private Dictionary<IMatrixRange, Dictionary<int, string>> _tupleKeys = new Dictionary<IMatrixRange, Dictionary<int, string>>();

        //metadata unique ID -> formatter
        private Dictionary<string, DataFormatter> _formatters = new Dictionary<string, DataFormatter>();

        private IVisualFormatProvider _formatProvider;

        //dimension or member unique ID -> formats
        private Dictionary<string, IEnumerable<VisualFormat>> _visualFormatsByMetadata;

        /// <summary>
        /// Members of the current tuple, set together with _currTuple by MoveToTuple.
        /// </summary>
        private Dictionary<string, IMember> _currTupleMembers;

        /// <summary>
        /// Shared by every CreateStyle call; its callback is ResolveValue, so what it yields
        /// depends on the tuple current at the time of the call.
        /// </summary>
        private FormatEvaluationArgs _formatEvaluationArgs;

        internal DataFormattingIterator(Report report, IVisualFormatProvider formatProvider, DataSource dsource)
        {
            _report = report;
            _dsource = dsource;
            _formatProvider = formatProvider;
            this._formatEvaluationArgs = new FormatEvaluationArgs(ResolveValue);
            // _report must already be assigned here, because CollectVisualFormats reads the
            // report's row and column sets.
            _visualFormatsByMetadata = CollectVisualFormats(formatProvider);
        }

        /// <summary>
        /// Records one measure value for a tuple. Members are captured only on the first call for a
        /// tuple key that brings a non-empty array; later arrays for that key are ignored. Members
        /// are keyed by their dimension caption, so of two dimensions with the same caption only
        /// the last member is kept. A second value for the same measure replaces the first.
        /// </summary>
        internal void AddValue(string tupleKey, IMember[] members, IMember measure, double? value)
        {
            Dictionary<string, KeyValuePair<IMember, double?>> tuple;
            if (!_map.TryGetValue(tupleKey, out tuple))
            {
                tuple = new Dictionary<string, KeyValuePair<IMember, double?>>();
                _map[tupleKey] = tuple;
            }
            var hasMembers = members != null && members.Length > 0;
            if (hasMembers)
            {
                Dictionary<string, IMember> tupleMembers;
                if (!_mapMembers.TryGetValue(tupleKey, out tupleMembers))
                {
                    tupleMembers = new Dictionary<string, IMember>();
                    _mapMembers[tupleKey] = tupleMembers;
                    foreach (var item in members)
                    {
                        tupleMembers[item.ParentDimension.Caption] = item;
                    }
                }
            }
            tuple[measure.UniqueID] = new KeyValuePair<IMember, double?>(measure, value);
        }

        /// <summary>
        /// Records a range under its tuple key and, when metadata affects it, links the range to a
        /// formatter. A formatter is built from the metadata's collected formats on first request
        /// and then reused from _formatters. If the metadata has no collected formats, the range
        /// gets no DataFormetterKey and ApplyStyle skips it.
        /// </summary>
        internal void AddRange(string tupleKey, IMatrixRange range, int cellIndex, IAssignable affectingMetadata)
        {
            List<KeyValuePair<IAssignable, IMatrixRange>> cellRanges;
            if (!_ranges.TryGetValue(tupleKey, out cellRanges))
            {
                cellRanges = new List<KeyValuePair<IAssignable, IMatrixRange>>();
                _ranges.Add(tupleKey, cellRanges);
            }
            // Ranges with null metadata are still listed; ApplyStyle decides from the range's
            // DataFormetterKey whether to style them.
            cellRanges.Add(new KeyValuePair<IAssignable, IMatrixRange>(affectingMetadata, range));
            if (affectingMetadata != null)
            {
                DataFormatter formatter = null;
                if (!_formatters.TryGetValue(affectingMetadata.UniqueID, out formatter))
                {
                    IEnumerable<VisualFormat> formats;
                    if (_visualFormatsByMetadata.TryGetValue(affectingMetadata.UniqueID, out formats))
                    {
                        formatter = DataFormatter.Generate(formats);
                    }
                }
                if (formatter != null)
                {
                    range.DataFormetterKey = affectingMetadata.UniqueID;
                    _formatters[affectingMetadata.UniqueID] = formatter;
                }
            }
        }

        /// <summary>
        /// Styles every recorded range; a range listed under several tuple keys is styled once per
        /// entry, each pass overwriting the previous style.
        /// </summary>
        internal void Iterate()
        {
            foreach (KeyValuePair<string, List<KeyValuePair<IAssignable, IMatrixRange>>> pair in _ranges)
            {
                foreach (KeyValuePair<IAssignable, IMatrixRange> subpair in pair.Value)
                {
                    // A null cell makes ApplyStyle write the style onto the range itself.
                    ApplyStyle(pair.Key, subpair.Value, null);
                }
            }
        }

        /// <summary>
        /// Releases every cached formatter; call only after Iterate, since ApplyStyle needs them.
        /// </summary>
        internal void Dispose()
        {
            foreach (DataFormatter formatter in _formatters.Values)
            {
                formatter.Dispose();
            }
        }

        /// <summary>
        /// Points _currTuple and _currTupleMembers at the tuple's stored data. Returns false when
        /// no value was ever added for the key, leaving _currTuple null; _currTupleMembers is null
        /// when the tuple was added without members.
        /// </summary>
        bool MoveToTuple(string tupleKey)
        {
            bool res = _map.TryGetValue(tupleKey, out _currTuple);
            _mapMembers.TryGetValue(tupleKey, out _currTupleMembers);
            return res;
        }

        /// <summary>
        /// Returns without touching any style when the range has no formatter key, the key has no
        /// cached formatter, or the tuple has no values, so an earlier style stays in place.
        /// </summary>
        private void ApplyStyle(string tupleKey, IMatrixRange range, IFormattedCell cell)
        {
            if (string.IsNullOrEmpty(range.DataFormetterKey))
                return;
            DataFormatter formatter = null;
            if (!_formatters.TryGetValue(range.DataFormetterKey, out formatter))
                return;
            if (!MoveToTuple(tupleKey))
                return;
            DataBoundStyle style = null;
            // If CreateStyle throws, style stays null and the target ends up with no data-bound
            // style.
            try
            {
                style = formatter.CreateStyle(this._formatEvaluationArgs, null);
                // A style with no entries is stored as null.
                if (style != null && style.Count == 0)
                {
                    style = null; //no data binding
                }
            }
            catch { }
            if (cell == null)
            {
                range.DataBoundStyle = style;
            }
            else
            {
                cell.DataBoundStyle = style;
            }
        }

        /// <summary>
        /// Maps metadata unique IDs to their visual formats. A grouped metadata set with valid
        /// members gets one entry per member, taken from the value of its first parameter; any
        /// other set gets one entry for its dimensionality. Union drops sets present in both rows
        /// and columns, ToArray fetches each format list once, and a later set with the same ID
        /// overwrites an earlier one.
        /// </summary>
        private Dictionary<string, IEnumerable<VisualFormat>> CollectVisualFormats(IVisualFormatProvider formatProvider)
        {
            Dictionary<string, IEnumerable<VisualFormat>> dic = new Dictionary<string, IEnumerable<VisualFormat>>();
            foreach (var set in _report.RowSets.OfType<Set>().Union(_report.ColumnSets.OfType<Set>()))
            {
                if (set.Dimensionality.DimensionType == DimensionTypes.Metadata && set.IsGroup && set.Members.IsValid)
                {
                    var members = set.Members.Parameters[0].Value;
                    foreach (var member in members)
                    {
                        dic[member.UniqueID] = formatProvider.GetFormats(member).ToArray();
                    }
                }
                else
                {
                    dic[set.Dimensionality.UniqueID] = formatProvider.GetFormats(set.Dimensionality).ToArray();
                }
            }
            return dic;
        }

        /// <summary>
        /// Callback the formatter uses to read a referenced value from the current tuple.
        /// Placeholder references go to the report's placeholder resolver when one exists;
        /// otherwise they fall through to the checks below.
        /// </summary>
        object ResolveValue(UalRefBase ualRef)
        {
            if (_currTuple == null)
                return null;
            if (ualRef is PlaceholderRef && _report.PlaceholderResolver != null)
            {
                return _report.PlaceholderResolver.GetValue((PlaceholderRef)ualRef);
            }
            else if (ualRef is DimensionRefBase)
            {
                IMember member;
                // Dimension references are matched by name against the dimension captions stored
                // by AddValue.
                if (!_currTupleMembers.TryGetValue(ualRef.Name, out member) || member == null)
                {
                    return null;
                }
                else if (DimensionSettings.IsTimeDimension(member.ParentDimension))
                {
                    return member.DateTimeInfo.AsDateTime;
                }
                else
                {
                    double d;
                    // For example, a numeric dimension member captioned "12" yields the double 12;
                    // a caption that does not parse is returned as text.
                    if (DimensionSettings.IsNumericDimension(member.ParentDimension) && double.TryParse(member.Caption, NumberStyles.Any, CommonConstants.Serialization_Culture, out d))
                        return d;
                    else
                        return member.Caption;
                }
            }
            else if (ualRef.DataType.IsNumeric())
            {
                KeyValuePair<IMember, double?> member;
                // Numeric references name a measure; the name becomes a unique ID against the
                // first measure dimension, matching the keys AddValue used.
                var key = CMTools.GetUniqueId(ualRef.Name, _dsource.MeasureDimensions[0]);
                if (!_currTuple.TryGetValue(key, out member) || member.Value == null)
                    return null;
                else
                    return member.Value;

            }
            // Any other reference resolves to null, including a placeholder with no resolver that
            // is neither a dimension nor numeric.
            return null;
        }
    }
}
