using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using System.Xml.Serialization;
using LanveRel.InformationSourceManager.Expressions.Exceptions;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Expressions.DataContext
{
    /// <summary>
    ///  Represents a calculated member reference
    /// </summary>
    public abstract class CalculatedRef : MemberRef, IValuedMember
    {
        private object _value;
        private string _asParameter;
        private UalRefs _members;
        private UalRefs _scope;
        private DataSourceDocument _dsdoc;
        private IUALRefsProvider _refsResolver;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedRef"/> class.
        /// </summary>
        public CalculatedRef()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        public CalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver) : this()
        {
            Dsdoc = dsdoc;
            RefsResolver = refsResolver;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CalculatedRef"/> class.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <param name="calculatedBinding">The calculated binding.</param>
        public CalculatedRef(DataSourceDocument dsdoc, IUALRefsProvider refsResolver, NQuery.Runtime.CalculatedBinding calculatedBinding)
            : this(dsdoc, refsResolver)
        {
            // The tree must be built before ResolveName, which generates the member from Members
            // and Scope to read its name.
            BuildTree(calculatedBinding);
            // The binding's unique name is stored as the parameter name, while Name comes from the
            // generated member.
            AsParameter = calculatedBinding.UniqueName;
            Name = ResolveName();
        }
        #endregion Construction



        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        /// <value>The scope.</value>
        [XmlElement]
        public UalRefs Scope
        {
            get
            {
                // Created on first read so callers and XML deserialization never see a null
                // collection.
                if (_scope == null) 
                    _scope = new UalRefs();
                return _scope;
            }
            set { _scope = value; }
        }

        /// <summary>
        /// Gets or sets the members.
        /// </summary>
        /// <value>The members.</value>
        [XmlElement]
        public UalRefs Members
        {
            get
            {
                if (_members == null)
                    _members = new UalRefs();
                return _members;
            }
            set { _members = value; }
        }

        /// <summary>
        /// Gets or sets as parameter.
        /// </summary>
        /// <value>As parameter.</value>
        [XmlAttribute]
        public string AsParameter
        {
            get { return _asParameter; }
            set { _asParameter = value; }
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        /// <remarks>
        /// This value will always be a double for calculated members
        /// </remarks>
        public override Type DataType
        {
            // Every calculated reference reports double, whichever aggregation or scope it
            // represents.
            get { return typeof(double); }
        }

        #region IValuedMember Members

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                _value = value;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the source object reference.
        /// </summary>
        /// <value>The source object reference.</value>
        protected DataSourceDocument Dsdoc
        {
            get { return this._dsdoc; }
            set { this._dsdoc = value; }
        }

        /// <summary>
        /// Gets or sets the refs resolver.
        /// </summary>
        /// <value>The refs resolver.</value>
        protected IUALRefsProvider RefsResolver
        {
            get { return this._refsResolver; }
            set { this._refsResolver = value; }
        }


        #region Private Member


        private void AddScope(PlaceholderRef scope)
        {
        }

        private void AddScope(List<PlaceholderRef> scopes)
        {
            // Each scope entry is passed to the single-entry overload.
            scopes.ForEach(s => AddScope(s));
        }

        private void AddMember(UalRefBase ualRef)
        {
            this.Members.Add(ualRef);
        }

        private void AddMember(NQuery.Runtime.MemberBinding binding)
        {
            // Measures and dimensions become plain member references; nested calculations recurse
            // through the factory.
            if(binding is NQuery.Runtime.MeasureBinding)
            {
                AddMember(new MeasureRef(binding.Name));
            }
            else if (binding is NQuery.Runtime.DimensionBinding)
            {
                AddMember(new TextDimensionRef(binding.Name, binding.UniqueName));
            }
            else if (binding is NQuery.Runtime.CalculatedBinding)
            {
                // The factory returns null for unknown binding types, and that null is added as
                // is.
                AddMember(CalculatedRefFactory.GenerateRefInstance(binding as NQuery.Runtime.CalculatedBinding, Dsdoc, RefsResolver));
            }
        }


        private void ResetTree()
        {
            Members.Clear();
            // The scope is dropped rather than cleared; the getter makes a new empty one on next
            // read.
            _scope = null;
        }

        private void BuildTree(NQuery.Runtime.CalculatedBinding binding)
        {
            AddMember(binding.Member);
            // Scope entries become placeholder references built from each scope value of the
            // binding.
            binding.Scope.ForEach(s => Scope.Add(new PlaceholderRef(s)));
        }


        #endregion Private Member


        #region Public Methods

        /// <summary>
        /// Resolves the ual instance.
        /// </summary>
        /// <param name="dsdid">The dsdid.</param>
        /// <returns></returns>
        public override IAssignable ResolveUalInstance(String dsdid)
        {
            throw new NotSupportedException();
        }

        private void UpdateSource(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            Dsdoc = dsdoc;
            RefsResolver = refsResolver;
        }


        /// <summary>
        /// Generates the calculated member.
        /// </summary>
        /// <param name="dsdoc">The dsdoc.</param>
        /// <param name="refsResolver">The refs resolver.</param>
        /// <returns></returns>
          public IAssignable GenerateCalculatedMember(DataSourceDocument dsdoc, IUALRefsProvider refsResolver)
        {
            // Both arguments are checked before the stored source is replaced, so a failed call
            // leaves the old source in place.
            if (dsdoc == null) { throw new ArgumentException("dsdoc"); }
            if (refsResolver == null) { throw new ArgumentException("refsProvider"); }

            // The new source replaces the stored one for this instance and is used by all later
            // generation calls.
            UpdateSource(dsdoc, refsResolver);
            return GenerateCalculatedMember(this);
        }

        /// <summary>
        /// Generates the calculated member.
        /// </summary>
        /// <returns></returns>
        public IAssignable GenerateCalculatedMember()
        {
            return GenerateCalculatedMember(this);
        }

          IAssignable GenerateCalculatedMember(UalRefBase memberRef)
        {
            // Plain member references resolve directly; calculated references recurse over their
            // own members and scope.
            IAssignable ass;
            // create the special case of a basic memberRef
            // basically is a single member wrapper
            if ((memberRef is MemberRef) && !(memberRef is CalculatedRef))
            {
                // this is our base case
                ass = RefsResolver.Resolve(memberRef); 
                // An unresolved member stops generation with an exception rather than yielding a
                // partial calculation.
                if (ass == null)
                {
                    throw new UnresolvedMemberRef(memberRef as MemberRef);
                }
                return ass;
            }
            else
            {
                // Only MemberRef entries are generated, so null entries from the factory are
                // skipped here; the query runs lazily when the result is enumerated.
                IEnumerable<IAssignable> members = (memberRef as CalculatedRef).Members.OfType<MemberRef>().Select(member => GenerateCalculatedMember(member));
                // Scope names become placeholders; for example "[@Region]" becomes "Region".
                IEnumerable<IAssignable> scope = (memberRef as CalculatedRef).Scope.Select(s => new AssignablesPlaceholder(ExtractScopeName(s.Name))).Cast<IAssignable>();
                // The first measure dimension of the data source is always used and must exist.
                return (memberRef as CalculatedRef).GenerateCalculatedMember(members, scope, Dsdoc.DataSource.MeasureDimensions[0]);
            }
        }

        private string ExtractScopeName(string name)
        {
            // Null or empty names are returned unchanged.
            if(string.IsNullOrEmpty(name)) return name;
            // verify if it starts with [ and remove it
            if(name.StartsWith("[")) name = name.Substring(1);
            if(name.StartsWith("@")) name = name.Substring(1);
            // Each bracket and marker is stripped at most once: "[@Year]" gives "Year" and "Year]"
            // gives "Year".
            if (name.EndsWith("]")) name = name.Substring(0, name.Length - 1);
            return name;
        }

        #endregion Public Methods

        protected String ResolveName()
        {
            // Needs Dsdoc and RefsResolver set, since generation resolves members and reads the
            // measure dimension.
            IAssignable operand =GenerateCalculatedMember(this);
            return operand.Name;
        }

        /// <summary>
        /// Subclasses decide which calculated member to build from the generated members, scope
        /// placeholders and measure dimension.
        /// </summary>
        protected abstract Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember GenerateCalculatedMember(IEnumerable<IAssignable> members, IEnumerable<IAssignable> scope, IDimension measureDimension);
    }
}
