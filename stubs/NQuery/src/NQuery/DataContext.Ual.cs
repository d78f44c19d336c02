// Stand-in for NQuery (SQL parser/evaluator library, product fork): the UAL side of DataContext -
// the members, placeholders and calculations an expression may name.
using System.Collections.Generic;
using NQuery.Abacus;
using NQuery.Runtime;

namespace NQuery
{
    public partial class DataContext
    {
        readonly List<MemberBinding> _members = new List<MemberBinding>();
        readonly List<PlaceholderBinding> _placeholders = new List<PlaceholderBinding>();
        readonly List<CalculatedBinding> _calculations = new List<CalculatedBinding>();

        /// <summary>
        /// A context for UAL expressions; the flags are the fork's compile options and change
        /// nothing here.
        /// </summary>
        public DataContext(MetadataContext metadataContext, AbacusMetadata abacusMetadata,
            bool flag1, bool flag2, bool flag3, bool flag4, bool flag5)
        {
            MetadataContext = metadataContext;
            AbacusMetadata = abacusMetadata;
        }

        public virtual bool IsUalContext
        {
            get { return false; }
        }

        public MetadataContext MetadataContext { get; private set; }

        public AbacusMetadata AbacusMetadata { get; set; }

        /// <summary>
        /// Measures and dimensions an expression may name ([Name] or Name).
        /// </summary>
        public List<MemberBinding> Members
        {
            get { return _members; }
        }

        /// <summary>
        /// Placeholders an expression may name as @Name.
        /// </summary>
        public List<PlaceholderBinding> Placeholders
        {
            get { return _placeholders; }
        }

        /// <summary>
        /// Calculations already defined in this context.
        /// </summary>
        public List<CalculatedBinding> Calculations
        {
            get { return _calculations; }
        }
    }
}
