// Stand-in for NQuery.Abacus (the product's NQuery extension): the metadata a UAL expression is
// compiled with (LanveRel.InformationSourceManager Expressions.Quering.Evaluator).
using System.Collections.Generic;
using Prism.Runtime.Base.Tools;

namespace NQuery.Abacus
{
    public partial class AbacusMetadata
    {
        public enum ContextType
        {
            NoAxes,
            Axes
        }

        public AbacusMetadata(string preProcessedQuery, Scope scope, ContextType contextType,
            IStringManipulator tableConverter, IStringManipulator columnConverter, SqlParts ignoredParts)
            : this(preProcessedQuery, new List<KeyValuePair<string, string>>())
        {
            Scope = scope;
            Type = contextType;
            TableConverter = tableConverter;
            ColumnConverter = columnConverter;
            IgnoredParts = ignoredParts;
        }

        public Scope Scope { get; private set; }

        public ContextType Type { get; private set; }

        public IStringManipulator TableConverter { get; private set; }

        public IStringManipulator ColumnConverter { get; private set; }

        public SqlParts IgnoredParts { get; private set; }
    }
}
