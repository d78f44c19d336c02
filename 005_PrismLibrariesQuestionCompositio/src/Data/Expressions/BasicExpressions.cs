/*
 * Defines the boolean operators of the expression tree. There are six comparisons, each over a
 * left and a right numeric operand, a NOT over one boolean operand, and an OR over a list of
 * boolean operands. Each operator keeps its operands as named Parameter entries in the
 * OperatorBase Parameters collection. Its parameterless constructor creates those entries in a
 * fixed order, and every other constructor chains to it. All of them report BooleanExpression from
 * GetValueType, so any of them can feed the boolean parameters of NOT and OR. Rendering and
 * DeepClone both walk the tree recursively: rendering casts each operand to IUalExpression and
 * joins the results with the operator's sign, while DeepClone copies each operand.
 */
using System;
using System.Text;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Data.Expressions
{
    /// <summary>
    /// Equality test between two numeric operands, rendered as left=right with no spaces around the
    /// sign.
    /// </summary>
    public class EqualsToOperator : OperatorBase
    {
        /// <summary>
        /// Shortcut for operands that are already built. The chained parameterless constructor
        /// creates both parameters first, then each operand is assigned as a one-element array, so
        /// Parameters[0] holds the left side and Parameters[1] the right.
        /// </summary>
        public EqualsToOperator(IAssignable left, IAssignable right)
            : this()
        {
            this.Parameters[0].Assign(new IAssignable[] { left });
            this.Parameters[1].Assign(new IAssignable[] { right });
        }
        public EqualsToOperator()
        {
            // Both operands are typed NumericExpression even though the parameter names read as
            // boolean. These names are the keys that ToFlatExpression and ToExpression look up, so
            // a rename here needs the same rename there.
            Parameter P = new Parameter(this, "Left Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
            P = new Parameter(this, "Right Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
        }
        /// <summary>
        /// Chaining to the parameterless constructor ensures both parameters exist before _UniqueId
        /// is overwritten with the given id.
        /// </summary>
        internal EqualsToOperator(string uniqueId)
            : this()
        {
            this._UniqueId = uniqueId;
        }

        public override IAssignable DeepClone()
        {
            // Clones without carrying the id over, so the copy keeps whatever _UniqueId the
            // parameterless constructor leaves it with.
            return DeepClone(false);
        }
        /// <summary>
        /// Copies the whole operand tree. A fresh operator supplies empty parameters in the same
        /// order as this one, so index i lines up between original and copy. Every value of each
        /// assigned parameter is cloned recursively with the same keepID, so passing true preserves
        /// ids throughout the subtree, not just on this node.
        /// </summary>
        public override IAssignable DeepClone(bool keepID)
        {
            EqualsToOperator result = new EqualsToOperator();
            if (keepID)
            {
                result._UniqueId = this._UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                // Unassigned parameters are skipped and stay unassigned in the copy.
                if (this.Parameters[i].IsAssigned)
                {
                    IAssignable[] assignedOriginal = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedArray = new IAssignable[assignedOriginal.Length];
                    for (int j = 0; j < assignedOriginal.Length; j++)
                    {
                        // Each child clones itself, so the copy holds the children's own clones
                        // rather than the original operand objects.
                        clonedArray[j] = assignedOriginal[j].DeepClone(keepID);
                    }
                    result.Parameters[i].Assign(clonedArray);
                }
            }
            return result;
        }
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.BooleanExpression;
        }
        /// <summary>
        /// Renders left, then the equals sign, then right, each through the operand's own
        /// ToFlatExpression; operands rendering as x and 3 give x=3. Each assigned operand must
        /// implement IUalExpression, or the cast throws InvalidCastException.
        /// </summary>
        public override string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToFlatExpression());

            sb.Append("=");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToFlatExpression());

            return sb.ToString();
        }
        /// <summary>
        /// Same layout as ToFlatExpression, but it recurses into each operand's ToExpression, so
        /// the two forms differ only in how the operands render themselves.
        /// </summary>
        public override string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToExpression());

            sb.Append("=");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToExpression());

            return sb.ToString();
        }
    }
    /// <summary>
    /// Strict greater-than test between two numeric operands, rendered with '&gt;' between them.
    /// </summary>
    public class GreaterThanOperator : OperatorBase
    {
        /// <summary>
        /// Builds a test of a dimension's member value against a number. The left side wraps d in a
        /// MemberValueFunction, and the right side converts n to a StaticNumber through that type's
        /// explicit conversion; (d, 5) therefore compares d's member value with the static number
        /// 5.
        /// </summary>
        public GreaterThanOperator(IDimension d, double n)
            : this()
        {
            this.Parameters[0].Assign(new IAssignable[] { new Calculations.Functions.MemberValueFunction(d) });
            this.Parameters[1].Assign(new IAssignable[] { (StaticNumber)n });
        }
        public GreaterThanOperator()
        {
            Parameter P = new Parameter(this, "Left Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
            P = new Parameter(this, "Right Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
        }
        /// <summary>
        /// As in the other operators, the parameters are created first and only the id is replaced
        /// afterwards.
        /// </summary>
        internal GreaterThanOperator(string uniqueId)
            : this()
        {
            this._UniqueId = uniqueId;
        }        
        
        public override IAssignable DeepClone()
        {
            return DeepClone(false);
        }
        /// <summary>
        /// Same recursive copy as EqualsToOperator.DeepClone; only the concrete type created
        /// differs.
        /// </summary>
        public override IAssignable DeepClone(bool keepID)
        {
            GreaterThanOperator result = new GreaterThanOperator();
            if (keepID)
            {
                result._UniqueId = this._UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].IsAssigned)
                {
                    IAssignable[] assignedOriginal = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedArray = new IAssignable[assignedOriginal.Length];
                    for (int j = 0; j < assignedOriginal.Length; j++)
                    {
                        clonedArray[j] = assignedOriginal[j].DeepClone(keepID);
                    }
                    result.Parameters[i].Assign(clonedArray);
                }
            }
            return result;
        }
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.BooleanExpression;
        }
        /// <summary>
        /// Renders as left&gt;right with no separating spaces; operands rendering as age and 18
        /// give age&gt;18.
        /// </summary>
        public override string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToFlatExpression());

            sb.Append(">");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToFlatExpression());

            return sb.ToString();
        }
        /// <summary>
        /// Mirrors ToFlatExpression, calling ToExpression on each operand instead.
        /// </summary>
        public override string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToExpression());

            sb.Append(">");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToExpression());

            return sb.ToString();
        }
    }
    /// <summary>
    /// Greater-than-or-equal test; the two-character sign '&gt;=' is appended as one string.
    /// </summary>
    public class GreaterThanOrEqualToOperator : OperatorBase
    {
        /// <summary>
        /// Same dimension-versus-number shortcut as GreaterThanOperator, here producing a test that
        /// the member value is at least n.
        /// </summary>
        public GreaterThanOrEqualToOperator(IDimension d, double n)
            : this()
        {
            this.Parameters[0].Assign(new IAssignable[] { new Calculations.Functions.MemberValueFunction(d) });
            this.Parameters[1].Assign(new IAssignable[] { (StaticNumber)n });
        }
        public GreaterThanOrEqualToOperator()
        {
            Parameter P = new Parameter(this, "Left Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
            P = new Parameter(this, "Right Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
        }
        internal GreaterThanOrEqualToOperator(string uniqueId)
            : this()
        {
            this._UniqueId = uniqueId;
        } 
        
        public override IAssignable DeepClone()
        {
            return DeepClone(false);
        }
        /// <summary>
        /// Copies the operand tree recursively and keeps ids only when keepID is true.
        /// </summary>
        public override IAssignable DeepClone(bool keepID)
        {
            GreaterThanOrEqualToOperator result = new GreaterThanOrEqualToOperator();
            if (keepID)
            {
                result._UniqueId = this._UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].IsAssigned)
                {
                    IAssignable[] assignedOriginal = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedArray = new IAssignable[assignedOriginal.Length];
                    for (int j = 0; j < assignedOriginal.Length; j++)
                    {
                        clonedArray[j] = assignedOriginal[j].DeepClone(keepID);
                    }
                    result.Parameters[i].Assign(clonedArray);
                }
            }
            return result;
        }
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.BooleanExpression;
        }
        /// <summary>
        /// Operands rendering as score and 50 give score&gt;=50.
        /// </summary>
        public override string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToFlatExpression());

            sb.Append(">=");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToFlatExpression());

            return sb.ToString();
        }
        public override string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToExpression());

            sb.Append(">=");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToExpression());

            return sb.ToString();
        }
    }
    /// <summary>
    /// Strict less-than test. It has only the parameterless and id constructors, so callers assign
    /// both operands through Parameters.
    /// </summary>
    public class LessThanOperator : OperatorBase
    {
        public LessThanOperator()
        {
            // Left is added before right, and that order matters: DeepClone copies parameter i of
            // the original into parameter i of a new instance built by this constructor.
            Parameter P = new Parameter(this, "Left Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
            P = new Parameter(this, "Right Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
        }
        internal LessThanOperator(string uniqueId)
            : this()
        {
            this._UniqueId = uniqueId;
        }        

        public override IAssignable DeepClone()
        {
            return DeepClone(false);
        }
        /// <summary>
        /// Same recursive copy as the other comparison operators.
        /// </summary>
        public override IAssignable DeepClone(bool keepID)
        {
            LessThanOperator result = new LessThanOperator();
            if (keepID)
            {
                result._UniqueId = this._UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].IsAssigned)
                {
                    IAssignable[] assignedOriginal = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedArray = new IAssignable[assignedOriginal.Length];
                    for (int j = 0; j < assignedOriginal.Length; j++)
                    {
                        clonedArray[j] = assignedOriginal[j].DeepClone(keepID);
                    }
                    result.Parameters[i].Assign(clonedArray);
                }
            }
            return result;
        }
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.BooleanExpression;
        }
        /// <summary>
        /// Operands rendering as x and 10 give x&lt;10.
        /// </summary>
        public override string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToFlatExpression());

            sb.Append("<");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToFlatExpression());

            return sb.ToString();
        }
        public override string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToExpression());

            sb.Append("<");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToExpression());

            return sb.ToString();
        }
    }
    /// <summary>
    /// Less-than-or-equal test between two numeric operands.
    /// </summary>
    public class LessThanOrEqualToOperator : OperatorBase
    {
        public LessThanOrEqualToOperator()
        {
            Parameter P = new Parameter(this, "Left Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
            P = new Parameter(this, "Right Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
        }
        internal LessThanOrEqualToOperator(string uniqueId)
            : this()
        {
            this._UniqueId = uniqueId;
        }        

        public override IAssignable DeepClone()
        {
            return DeepClone(false);
        }
        /// <summary>
        /// Clones each assigned operand in parameter order, keeping ids only when asked.
        /// </summary>
        public override IAssignable DeepClone(bool keepID)
        {
            LessThanOrEqualToOperator result = new LessThanOrEqualToOperator();
            if (keepID)
            {
                result._UniqueId = this._UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].IsAssigned)
                {
                    IAssignable[] assignedOriginal = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedArray = new IAssignable[assignedOriginal.Length];
                    for (int j = 0; j < assignedOriginal.Length; j++)
                    {
                        clonedArray[j] = assignedOriginal[j].DeepClone(keepID);
                    }
                    result.Parameters[i].Assign(clonedArray);
                }
            }
            return result;
        }
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.BooleanExpression;
        }
        /// <summary>
        /// Appends '&lt;=' between the operands; x and 10 give x&lt;=10.
        /// </summary>
        public override string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToFlatExpression());

            sb.Append("<=");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToFlatExpression());

            return sb.ToString();
        }
        /// <summary>
        /// Mirrors ToFlatExpression, calling ToExpression on each operand instead.
        /// </summary>
        public override string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToExpression());

            sb.Append("<=");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToExpression());

            return sb.ToString();
        }
    }
    /// <summary>
    /// Inequality test, written with the two-character sign '&lt;&gt;' rather than '!='.
    /// </summary>
    public class NotEqualsToOperator : OperatorBase
    {
        public NotEqualsToOperator()
        {
            Parameter P = new Parameter(this, "Left Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
            P = new Parameter(this, "Right Boolean Expression", ParameterValueTypes.NumericExpression);
            this.Parameters.Add(P);
        }
        internal NotEqualsToOperator(string uniqueId)
            : this()
        {
            this._UniqueId = uniqueId;
        }        

        public override IAssignable DeepClone()
        {
            return DeepClone(false);
        }
        /// <summary>
        /// Same recursive copy as the other comparison operators.
        /// </summary>
        public override IAssignable DeepClone(bool keepID)
        {
            NotEqualsToOperator result = new NotEqualsToOperator();
            if (keepID)
            {
                result._UniqueId = this._UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].IsAssigned)
                {
                    IAssignable[] assignedOriginal = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedArray = new IAssignable[assignedOriginal.Length];
                    for (int j = 0; j < assignedOriginal.Length; j++)
                    {
                        clonedArray[j] = assignedOriginal[j].DeepClone(keepID);
                    }
                    result.Parameters[i].Assign(clonedArray);
                }
            }
            return result;
        }
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.BooleanExpression;
        }
        /// <summary>
        /// Operands rendering as a and b give a&lt;&gt;b.
        /// </summary>
        public override string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToFlatExpression());

            sb.Append("<>");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToFlatExpression());

            return sb.ToString();
        }
        public override string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            IAssignable left = Parameters["Left Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)left).ToExpression());

            sb.Append("<>");

            IAssignable right = Parameters["Right Boolean Expression"].Value.AsIAssignable;
            sb.Append(((IUalExpression)right).ToExpression());

            return sb.ToString();
        }
    }
    /// <summary>
    /// Negates a single boolean operand. Its one parameter is typed BooleanExpression, which
    /// matches the value type reported by the comparisons and by OrOperator.
    /// </summary>
    public class NotOperator : OperatorBase
    {
        public NotOperator()
        {
            // This is the only parameter, at index 0, even though it is named as a right side. The
            // name is the key that both render methods use.
            Parameter P = new Parameter(this, "Right Boolean Expression", ParameterValueTypes.BooleanExpression);
            this.Parameters.Add(P);
        }
        internal NotOperator(string uniqueId)
            : this()
        {
            this._UniqueId = uniqueId;
        }        

        public override IAssignable DeepClone()
        {
            return DeepClone(false);
        }
        /// <summary>
        /// Even with a single parameter, the loop clones every value assigned to it, not only the
        /// first entry that rendering reads.
        /// </summary>
        public override IAssignable DeepClone(bool keepID)
        {
            NotOperator result = new NotOperator();
            if (keepID)
            {
                result._UniqueId = this._UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].IsAssigned)
                {
                    IAssignable[] assignedOriginal = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedArray = new IAssignable[assignedOriginal.Length];
                    for (int j = 0; j < assignedOriginal.Length; j++)
                    {
                        clonedArray[j] = assignedOriginal[j].DeepClone(keepID);
                    }
                    result.Parameters[i].Assign(clonedArray);
                }
            }
            return result;
        }
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.BooleanExpression;
        }        
        /// <summary>
        /// Reads only the first entry of the parameter's value and ignores any others. The output
        /// is "NOT " followed by the operand in parentheses, so a compound operand such as "a
        /// OR b" renders as "NOT (a OR b)".
        /// </summary>
        public override string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            // Reads the value as a read-only dictionary indexed by position, unlike the
            // comparisons, which read a single IAssignable.
            AssignableReadOnlyDictionary r = Parameters["Right Boolean Expression"].Value.AsReadOnlyDictionary;

            sb.Append("NOT (" + ((IUalExpression)r[0]).ToFlatExpression() + ")");

            return sb.ToString();
        }
        /// <summary>
        /// Mirrors ToFlatExpression with the operand's ToExpression, wrapping the result in NOT and
        /// parentheses in the same way.
        /// </summary>
        public override string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            AssignableReadOnlyDictionary r = Parameters["Right Boolean Expression"].Value.AsReadOnlyDictionary;

            sb.Append("NOT (" + ((IUalExpression)r[0]).ToExpression() + ")");

            return sb.ToString();
        }
    }
    /// <summary>
    /// Joins any number of boolean operands with OR.
    /// </summary>
    public class OrOperator : OperatorBase
    {
        public OrOperator()
        {
            // This single parameter holds every operand. It is the only parameter in this file
            // built with a fourth constructor argument, and both render methods treat its value as
            // a list of any length.
            Parameter P = new Parameter(this, "BooleanExpressionInput", ParameterValueTypes.BooleanExpression, true);
            this.Parameters.Add(P);
        }
        internal OrOperator(string uniqueId)
            : this()
        {
            this._UniqueId = uniqueId;
        }        

        public override IAssignable DeepClone()
        {
            return DeepClone(false);
        }
        /// <summary>
        /// Clones every entry of the operand list, so a copy of a three-way OR holds three cloned
        /// operands in the same order.
        /// </summary>
        public override IAssignable DeepClone(bool keepID)
        {
            OrOperator result = new OrOperator();
            if (keepID)
            {
                result._UniqueId = this._UniqueId;
            }
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].IsAssigned)
                {
                    IAssignable[] assignedOriginal = this.Parameters[i].Value.AsIAssignableArray;
                    IAssignable[] clonedArray = new IAssignable[assignedOriginal.Length];
                    for (int j = 0; j < assignedOriginal.Length; j++)
                    {
                        clonedArray[j] = assignedOriginal[j].DeepClone(keepID);
                    }
                    result.Parameters[i].Assign(clonedArray);
                }
            }
            return result;
        }
        public override ParameterValueTypes GetValueType()
        {
            return ParameterValueTypes.BooleanExpression;
        }
        /// <summary>
        /// Writes the first operand unconditionally, then ' OR ' before each later one: operands a,
        /// b and c give a OR b OR c, and a single operand renders alone. No parentheses are added
        /// around operands, so any grouping comes from how each child renders itself.
        /// </summary>
        public override string ToFlatExpression()
        {
            StringBuilder sb = new StringBuilder();
            AssignableReadOnlyDictionary ds = Parameters["BooleanExpressionInput"].Value.AsReadOnlyDictionary;

            sb.Append(((IUalExpression)ds[0]).ToFlatExpression());

            // Starts at 1 because entry 0 was already written without a leading separator.
            for (int i = 1; i < ds.Count; i++)
            {
                sb.Append(" OR ");
                sb.Append(((IUalExpression)ds[i]).ToFlatExpression());
            }

            return sb.ToString();
        }
        /// <summary>
        /// Same joining as ToFlatExpression, using each operand's ToExpression.
        /// </summary>
        public override string ToExpression()
        {
            StringBuilder sb = new StringBuilder();
            AssignableReadOnlyDictionary ds = Parameters["BooleanExpressionInput"].Value.AsReadOnlyDictionary;

            sb.Append(((IUalExpression)ds[0]).ToExpression());

            for (int i = 1; i < ds.Count; i++)
            {
                sb.Append(" OR ");
                sb.Append(((IUalExpression)ds[i]).ToExpression());
            }

            return sb.ToString();
        }
    }
}
