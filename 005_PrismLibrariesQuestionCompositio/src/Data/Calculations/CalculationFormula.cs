namespace Prism.Libraries.QuestionComposition.Data.Calculations
{    
    using System;
    using System.Xml;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Libraries.QuestionComposition.Parsing.Calculations;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// Allows users to provide mathematical instructions to evaluate the value of a <see cref="CalculatedMember"/>.
    /// </summary>
    public sealed class CalculationFormula : ISerializable
    {
        private IDimension dimension;
        private INumericExpression numericExpressionRootObject;
        private String formulaString;
        private SetReadOnlyCollection participatingSets;
        private MemberReadOnlyCollection participatingCalculatedMembers;
        private BoundObjectCollection boundObjects;
        private Boolean hasBoundObjects;

        /// <summary>
        /// Returns a default, constant zero formula.
        /// </summary>
        public static CalculationFormula GetDefaultFormula(IDimension dimension)
        {
            if (dimension == null)
            {
                throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("dimension"));
            }
            else
            {
                // The text "0" and the StaticNumber 0 have to match, so FormulaString and the
                // expression tree describe the same formula.
                CalculationFormula returnValue = new CalculationFormula(dimension, "0", (StaticNumber)0);
                return returnValue;
            }
        }

        /// <summary>
        /// Creates a CalculationFormula for a given <see cref="IDimension"/>.
        /// </summary>
        public CalculationFormula(IDimension dimension, String formulaString, INumericExpression numericExpressionRootObject)
        {
            this.dimension = dimension;
            this.numericExpressionRootObject = numericExpressionRootObject;
            this.formulaString = formulaString;
            // Left null on purpose so the participating sets and members are gathered lazily on
            // first read.
            this.participatingSets = null;
            this.participatingCalculatedMembers = null;
            this.boundObjects = new BoundObjectCollection();
            // Starts as true; only internal code can set it to false.
            this.hasBoundObjects = true;
        }

        /// <summary>
        /// The dimension associated with this CalculationFormula
        /// </summary>
        internal IDimension Dimension
        {
            get { return this.dimension; }
        }

        /// <summary>
        /// Recursively walks through the assembly tree to find the sets and/or calculated members. 
        /// </summary>
        private void GetParticipatingElements(IParameterized root, SetReadOnlyCollection setCollection, MemberReadOnlyCollection calculatedMemberCollection)
        {
            for (Int32 i = 0; i < root.Parameters.Count; ++i)
            {
                if (root.Parameters[i].IsAssigned)
                {
                    // A slicer parameter adds the set wrapped around it under its UniqueID, not
                    // the slicer object itself.
                    if (root.Parameters[i].Value.AsIAssignable is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)
                    {
                        Prism.Libraries.QuestionComposition.Data.Sets.ISet set = root.Parameters[i].Value.Wrappers[root.Parameters[i].Value.AsIAssignable.UniqueID] as Prism.Libraries.QuestionComposition.Data.Sets.ISet;

                        // Checks before adding so a set used more than once in the formula is
                        // listed only once.
                        if (setCollection.Contains((set as ISet)) == false)
                        {
                            setCollection.Add((set as ISet));
                        }
                    }
                    else if (root.Parameters[i].Value.AsIAssignable is IParameterized)
                    {
                        // Nested functions are walked recursively, so sets and calculated members
                        // at any depth are collected.
                        this.GetParticipatingElements(root.Parameters[i].Value.AsIAssignable as IParameterized, setCollection, calculatedMemberCollection);
                    }
                    else if (root.Parameters[i].Value.AsIAssignable is CalculatedMember)
                    {
                        // Duplicates are found by UniqueID, so the same calculated member
                        // referenced twice is added once.
                        if (calculatedMemberCollection.Contains(root.Parameters[i].Value.AsIAssignable.UniqueID) == false)
                        {
                            calculatedMemberCollection.Add((IMember)root.Parameters[i].Value.AsIAssignable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An internal routine to gather all of the relevant metadata for serialization (or other ops).
        /// </summary>
        private void GetMetadata(IParameterized parameterized, MetadataCollection collection)
        {
            // Add ourselves, if necessary
            if ((parameterized is IMetadataElement) && (!(parameterized is IFunction)))
            {
                IMetadataElement me = (parameterized as IMetadataElement);

                if (collection.Contains(me.UniqueName) == false)
                {
                    collection.Add(me);
                }
            }

            // Then, call myself recursively for any IAssignables within a parameter that request metadata.
            for (Int32 i = 0; i < parameterized.Parameters.Count; ++i)
            {
                Parameter parameter = parameterized.Parameters[i];

                if (parameter.IsAssigned)
                {
                    AssignableReadOnlyDictionary assignableDict = parameter.Value.AsReadOnlyDictionary;

                    for (Int32 j = 0; j < assignableDict.Count; ++j)
                    {
                        IAssignable assignable = assignableDict[j];

                        // Slicers are not walked further even though they are parameterized; they
                        // fall through to the metadata-element check instead.
                        if ((assignable is IParameterized) && (!(assignable is Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer)))
                        {
                            this.GetMetadata(assignable as IParameterized, collection);
                            // A parameterized child adds itself in its own call, so the element
                            // check below is skipped for it.
                            continue;
                        }
                        else if ((assignable is IMetadataElement) && (!(assignable is IFunction)))
                        {
                            IMetadataElement me = (assignable as IMetadataElement);

                            // Deduplicates by UniqueName, so each element appears once however
                            // often the formula uses it.
                            if (collection.Contains(me.UniqueName) == false)
                            {
                                collection.Add(me);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the assembled root object that this calculation formula represents.
        /// </summary>
        public INumericExpression NumericExpressionRootObject
        {
            get { return this.numericExpressionRootObject; }
        }

        /// <summary>
        /// The original string that represents the formula.
        /// </summary>
        public String FormulaString
        {
            get { return this.formulaString; }
        }

        /// <summary>
        /// This is a run-time property only; it is not serialized.
        /// 
        /// It is gathered from the formula's expression tree on first access,
        /// and holds all of the sets that participate in the formula.
        /// </summary>
        public SetReadOnlyCollection ParticipatingSets
        {
            get
            {
                if (this.participatingSets == null)
                {
                    // Both collections are built together in one walk, so reading either property
                    // fills the other as well.
                    this.participatingSets = new SetReadOnlyCollection();
                    this.participatingCalculatedMembers = new MemberReadOnlyCollection();

                    // A root that is not parameterized, such as a constant, gives empty
                    // collections rather than null.
                    if (this.NumericExpressionRootObject is IParameterized)
                    {
                        this.GetParticipatingElements(this.NumericExpressionRootObject as IParameterized, this.participatingSets, this.participatingCalculatedMembers);
                    }
                }

                return this.participatingSets;
            }
        }

        /// <summary>
        /// This is a run-time property only; it is not serialized.
        /// 
        /// It is gathered from the formula's expression tree on first access,
        /// and holds all of the calculated members that participate in the formula.
        /// </summary>
        public MemberReadOnlyCollection ParticipatingCalculatedMembers
        {
            get
            {
                if (this.participatingCalculatedMembers == null)
                {
                    // Mirrors ParticipatingSets: whichever property is read first fills both
                    // caches, and the other reuses them.
                    this.participatingSets = new SetReadOnlyCollection();
                    this.participatingCalculatedMembers = new MemberReadOnlyCollection();

                    if (this.NumericExpressionRootObject is IParameterized)
                    {
                        this.GetParticipatingElements(this.NumericExpressionRootObject as IParameterized, this.participatingSets, this.participatingCalculatedMembers);
                    }
                }

                return this.participatingCalculatedMembers;
            }
        }

        /// <summary>
        /// This is a run-time property only; it is not serialized.
        /// </summary>
        public BoundObjectCollection BoundObjects
        {
            get { return this.boundObjects; }
        }

        /// <summary>
        /// Returns true (default) if the value given is either Slicer or Set or contains one.
        /// False if the given expression contained a static function such as "Ancestor("ProductType, "Level7")
        /// in place of "x=Ancestor(x, "Level7")
        /// </summary>
        public Boolean HasBoundObjects
        {
            get { return this.hasBoundObjects; }
            internal set { this.hasBoundObjects = value; }
        }

        /// <summary>
        /// Returns a collection of elements participating in this formula's definition.
        /// </summary>
        public MetadataCollection GetMetadata()
        {
            MetadataCollection metadata = new MetadataCollection();

            if (this.NumericExpressionRootObject is IParameterized)
            {
                this.GetMetadata(this.NumericExpressionRootObject as IParameterized, metadata);
            }
            else if (this.NumericExpressionRootObject is IMetadataElement && !(this.NumericExpressionRootObject is IFunction))
            {
                metadata.Add(this.NumericExpressionRootObject as IMetadataElement);
            }

            return metadata;
        }
        #region ISerializable Members

        /// <summary>
        /// Serializes this object instance.
        /// </summary>
        public String Serialize(SerializationContext context, SerializationType type)
        {
            // Each call uses its own writer, so no writer state is shared between calls.
            CalculationFormulaWriter writer = new CalculationFormulaWriter();
            String returnValue = writer.Write(this, context, type);
            return returnValue;
        }

        /// <summary>
        /// Serializes this object instance.
        /// </summary>
        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            CalculationFormulaWriter writer = new CalculationFormulaWriter();
            writer.Write(this, xtw, context, type);
        }
        #endregion
    }
}
