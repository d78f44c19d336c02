// Stand-in for FileHelpers 2.x (FileHelpers.RunTime): record class builders, made on FileHelpers 3.5.1's FileHelpers.Dynamic builders.
using System;
using System.Collections.Generic;

namespace FileHelpers.RunTime
{
    public abstract class ClassBuilder
    {
        private readonly List<RecordConditionInfo> recordConditions = new List<RecordConditionInfo>();

        internal ClassBuilder()
        {
        }

        /// <summary>Records that are kept or skipped by a condition on their text.</summary>
        public sealed class RecordConditionInfo
        {
            public RecordCondition Condition { get; set; }

            public string Selector { get; set; }
        }

        public List<RecordConditionInfo> RecordConditions
        {
            get { return recordConditions; }
        }

        public int IgnoreFirstLines { get; set; }

        public int IgnoreLastLines { get; set; }

        public bool IgnoreEmptyLines { get; set; }

        internal abstract Dynamic.ClassBuilder Inner { get; }

        /// <summary>
        /// Compiles the record class. FileHelpers 3.5.1 takes one record condition per class, so more
        /// than one cannot be built.
        /// </summary>
        public Type CreateRecordClass()
        {
            Dynamic.ClassBuilder inner = Inner;
            inner.IgnoreFirstLines = IgnoreFirstLines;
            inner.IgnoreLastLines = IgnoreLastLines;
            inner.IgnoreEmptyLines = IgnoreEmptyLines;
            if (recordConditions.Count > 1)
                throw new NotSupportedException("FileHelpers 3.5.1 applies one record condition per record class.");
            if (recordConditions.Count == 1)
            {
                inner.RecordCondition.Condition = recordConditions[0].Condition;
                inner.RecordCondition.Selector = recordConditions[0].Selector;
            }
            return inner.CreateRecordClass();
        }
    }

    public class DelimitedClassBuilder : ClassBuilder
    {
        private readonly Dynamic.DelimitedClassBuilder inner;

        public DelimitedClassBuilder(string className)
        {
            inner = new Dynamic.DelimitedClassBuilder(className);
        }

        internal override Dynamic.ClassBuilder Inner
        {
            get { return inner; }
        }

        public string Delimiter
        {
            get { return inner.Delimiter; }
            set { inner.Delimiter = value; }
        }

        /// <summary>The field added last.</summary>
        public DelimitedFieldBuilder LastField { get; private set; }

        /// <summary>Adds a field of the named type (e.g. "System.String").</summary>
        public DelimitedFieldBuilder AddField(string fieldName, string fieldType)
        {
            LastField = new DelimitedFieldBuilder(inner.AddField(fieldName, fieldType));
            return LastField;
        }
    }

    public class DelimitedFieldBuilder
    {
        private readonly Dynamic.DelimitedFieldBuilder inner;

        internal DelimitedFieldBuilder(Dynamic.DelimitedFieldBuilder inner)
        {
            this.inner = inner;
        }

        public TrimMode TrimMode { get { return inner.TrimMode; } set { inner.TrimMode = value; } }

        /// <summary>The field is left out by the engine altogether (FileHelpers 3: FieldHidden).</summary>
        public bool FieldIgnored { get { return inner.FieldHidden; } set { inner.FieldHidden = value; } }

        public object FieldNullValue { get { return inner.FieldNullValue; } set { inner.FieldNullValue = value; } }

        public bool FieldQuoted { get { return inner.FieldQuoted; } set { inner.FieldQuoted = value; } }

        public char QuoteChar { get { return inner.QuoteChar; } set { inner.QuoteChar = value; } }

        public QuoteMode QuoteMode { get { return inner.QuoteMode; } set { inner.QuoteMode = value; } }

        public bool FieldOptional { get { return inner.FieldOptional; } set { inner.FieldOptional = value; } }
    }
}
