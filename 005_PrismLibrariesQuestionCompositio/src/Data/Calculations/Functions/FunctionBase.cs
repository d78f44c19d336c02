using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data;
using System.Xml.Serialization;
using System.Xml.Linq;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;

namespace Prism.Libraries.QuestionComposition.Data.Calculations.Functions
{
	/// <summary>
	/// A function is one of the building blocks for a Query. They are used to transform or calculate data in the Query or
	/// allow for the Assignment of parameters to data sources. All functions inherit properties from FunctionBase, but they
	/// also share some functionality with ResultSetRowsRetriever.
	/// </summary>
	public abstract class FunctionBase : IFunction
	{
		#region Fields

		/// <summary>
		/// Only unassigned parameters with a non-null default are filled. Assigned parameters are
		/// left untouched.
		/// </summary>
		public virtual void AssignDefaultsToUnassignedParameters()
		{
			for (int i = 0; i < Parameters.Count; i++)
			{
				if (!Parameters[i].IsAssigned && Parameters[i].DefaultValue != null)
					Parameters[i].Assign(Parameters[i].DefaultValue);
			}
		}

		/// <summary>
		/// Function's Name
		/// </summary>
		/// <value></value>
		public abstract string Name { get; }

		/// <summary>
		/// Returns the type value object of the Function
		/// </summary>
		/// <returns>The value type of the function</returns>
		public abstract ParameterValueTypes GetValueType();

		protected virtual FunctionBase DeepClone(bool keepID)
		{
			// The new instance is created by full type name from the same assembly, which requires
			// a public parameterless constructor. That constructor recreates the parameter list,
			// so indexes line up with this instance's parameters.
			FunctionBase retVal = this.GetType().Assembly.CreateInstance(this.GetType().ToString()) as FunctionBase;

			// Without keepID, the clone keeps the fresh Guid from its field initializer.
			if (keepID)
				retVal.uniqueID = this.uniqueID;
			for (int i = 0; i < this.Parameters.Count; i++)
			{
				// Unassigned parameters stay as the clone's constructor left them.
				if (this.Parameters[i].IsAssigned)
				{
					IAssignableEnumerator enumerator = this.Parameters[i].Value.GetActualValues;
					AssignableCollection lockedAssignables = new AssignableCollection(enumerator.Count);
					for (int j = 0; j < enumerator.Count; j++)
					{
						// A value that has a wrapper is cloned through the wrapper, so the
						// wrapping survives. Other values are cloned and appended directly.
						if (this.Parameters[i].Value.Wrappers.Contains(enumerator[j].UniqueID))
						{
							retVal.Parameters[i].Value.AppendWrapper(
								this.Parameters[i].Value.Wrappers[enumerator[j].UniqueID].DeepClone(keepID));
							continue;
						}
						retVal.Parameters[i].Value.Append(enumerator[j].DeepClone(keepID));
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Resolve the deepest slicer in time.
		/// </summary>
		/// <param name="targetQuery">The target query.</param>
		/// <returns></returns>
		protected virtual ITimeDimension ResolveDeepestTimeDimension(Query targetQuery)
		{
			var slicer = ResolveDeepestTimeSlicer(targetQuery);

			if(null == slicer)
				return null;

			// The cast holds because ResolveDeepestTimeSlicer only returns slicers whose
			// dimensionality is an ITimeDimension.
			return (ITimeDimension) slicer.Dimensionality;
		}

		/// <summary>
		/// Resolve the deepest slicer in time.
		/// </summary>
		/// <param name="targetQuery">The target query.</param>
		/// <returns></returns>
		protected virtual ISlicer ResolveDeepestTimeSlicer(Query targetQuery)
		{
			// "Deepest" means the highest LastLevel.Ordinal among time dimensions that have
			// date-time members. Rows are checked before columns, and because the comparison is
			// strict, the earlier slicer wins a tie. Only the first slicer of each row or column
			// is examined.
			ISlicer deepest =null;

            // Check the Rows slicers
			for (int i = 0; i < targetQuery.Rows.Count; i++)
			{
				var s = targetQuery.Rows[i].Slicers[0];
			    if ((s.Dimensionality is ITimeDimension)
			        && (s.Dimensionality as ITimeDimension).HasDateTimeMembers)
			    {
                    var tdim = (s.Dimensionality as ITimeDimension);
                    if (deepest == null || deepest.Dimensionality.LastLevel.Ordinal < tdim.LastLevel.Ordinal)
			            deepest = s;
			    }
			}
            
            // Check the Columns slicers
			for (int i = 0; i < targetQuery.Columns.Count; i++)
			{
				var s = targetQuery.Columns[i].Slicers[0];
                if ((s.Dimensionality is ITimeDimension)
                    && (s.Dimensionality as ITimeDimension).HasDateTimeMembers)
                {
                    var tdim = (s.Dimensionality as ITimeDimension);
                    if (deepest == null || deepest.Dimensionality.LastLevel.Ordinal < tdim.LastLevel.Ordinal)
                        deepest = s;
                }
			}

            // Check the other scope
            if (deepest == null)
            {
                // Scope is consulted only when no row or column matched. OrderBy is stable, so
                // LastOrDefault picks the last of the slicers tied at the highest ordinal. The
                // result is null if none qualify.
                deepest = targetQuery.Scope.OfType<ISlicer>()
                    .Select(s => new { s = s, tdim = s.Dimensionality as ITimeDimension })
                    .Where(a => a.tdim != null)
                    .Where(a => a.tdim.HasDateTimeMembers)
                    .OrderBy(a => a.tdim.LastLevel.Ordinal)
                    .Select(a => a.s)
                    .LastOrDefault();
            }

		    return deepest;
		}

        /// <summary>
        /// Each call uses a new FunctionWriter. The string overload returns the output, and the
        /// XmlTextWriter overload writes into the given writer.
        /// </summary>
        public string Serialize(SerializationContext context, SerializationType type)
        { FunctionWriter writer = new FunctionWriter();
            return writer.Write(this, context, type);
        }


        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            FunctionWriter writer = new FunctionWriter();
            writer.Write(this, xtw, context, type);
        }


        #endregion

        #region IValidatable Members
        /// <summary>
        /// Assures that all the parameters and sub-parameters within this function
        /// are assigned the defaults or assigned AND are also valid.
        /// Also, this function raises OnValidStateChangedEvent if valid state has changed for the function.
        /// </summary>
        public virtual void Invalidate()
        {
            // The old value is kept so the event fires only on a real change.
            bool oldValue = isValid;
            // Metadata is looked up by Name, so Name must match a registered function entry.
            ParElementInfo pei = UAL.AllFunctions[this.Name];
            ParElementParameterConfiguration configuration = null;
            int assignedCount = 0;
            int i = 0;
            for (; i < this.Parameters.Count; i++)
            {
                if (this.Parameters[i].IsAssigned)
                {
                    assignedCount++;
                }
            }
            // When there is only one parameter configuration, there is no point to check for match
            // until all mandatory parameters of this configuration are assigned!
            for (i = 0; i < pei.ParameterConfigurations.Count && configuration == null; i++)
            {
                if (pei.ParameterConfigurations[i].Parameters.Count == assignedCount)
                {
                    configuration = pei.ParameterConfigurations[i];
                    for (int j = 0; j < pei.ParameterConfigurations[i].Parameters.Count; j++)
                    {
                        ParameterInfo p = pei.ParameterConfigurations[i].Parameters[j];
                        if (!this.Parameters[p.ParameterizedParameterName].IsAssigned ||
                            !p.Type.DoesMatch(this.Parameters[p.ParameterizedParameterName].Value.AsIAssignable))
                        {
                            configuration = null;
                            break;
                        }
                    }
                }
            }
            this.isValid = configuration != null;
            // Even after a configuration matches, every value it uses must itself be valid.
            if (isValid)
            {
                i = 0;
                for (; i < configuration.Parameters.Count; i++)
                {
                    if (!((IValidatable)this.Parameters[configuration.Parameters[i].ParameterizedParameterName].Value.AsIAssignable).IsValid)
                    {
                        this.isValid = false;
                        break;
                    }
                }
            }
            // The event and the owners' re-validation happen only on a change. Propagation moves
            // upward and stops where an owner's validity stays the same.
            if (this.isValid != oldValue)
            {
                this.OnValidStateChangedEvent.Raise(this, EventArgs.Empty);
                i = 0;
                for (; i < ownerParameters.Count; i++)
                {
                    ownerParameters[i].Owner.Invalidate();
                }
            }
        }

        private bool isValid;
        /// <summary>
        /// An indicator for if the IQCObjectValidity object is in a valid or invalid state.
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
        }

        private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");
        /// <summary>
        /// An event that is fired when the validity state of the
        /// IQCObjectValidity object changes.
        /// </summary>
        public event EventHandler OnValidStateChanged
        {
            add { OnValidStateChangedEvent.Add(value); }
            remove { OnValidStateChangedEvent.Remove(value); }
        }

        #endregion

        #region IQCParameterized Members

        IParameterized IParameterized.DeepClone()
        {
            return DeepClone(false);
        }

        private ParameterReadOnlyCollection parameters = new ParameterReadOnlyCollection();
        /// <summary>
        /// A parameter collection. 
        /// </summary>
        /// <value></value>
        public ParameterReadOnlyCollection Parameters
        {
            get { return parameters; }
        }

        #endregion

        #region IQCAssignable Members

        IAssignable IAssignable.DeepClone()
        {
            return DeepClone(false);
        }

        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return DeepClone(keepID);
        }

        /// <summary>
        /// The unique id for the object.
        /// </summary>
        /// <value></value>
        public string UniqueID
        {
            get { return uniqueID; }
            // The id cannot be set from outside. It comes from construction, a subclass, or
            // DeepClone with keepID.
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Each instance starts with a new Guid.
        /// </summary>
        protected string uniqueID = Guid.NewGuid().ToString();

        private OwnerParameterReadOnlyCollection ownerParameters = new OwnerParameterReadOnlyCollection();
        /// <summary>
        /// A collection of the parameters to which this QCAssignable is assigned.
        /// </summary>
        /// <value>The owner parameters.</value>
        public OwnerParameterReadOnlyCollection OwnerParameters
        {
            get { return ownerParameters; }
        }

        #endregion

        #region IDictionaryElement Members

        /// <summary>
        /// The dictionary key is always the unique id.
        /// </summary>
        public object Key
        {
            get { return uniqueID; }
        }

        #endregion

		#region IUalExpression Members

		/// <summary>
		/// The output is Name without spaces, followed by assigned parameters in order. Unassigned
		/// parameters are skipped with no placeholder. A parameter holding several values is braced
		/// and comma-separated, so values A and B give "{A,B}".
		/// </summary>
		public virtual string ToFlatExpression()
		{
			StringBuilder exprBuilder = new StringBuilder();
			exprBuilder.Append(this.Name.Replace(" ", string.Empty));
			exprBuilder.Append("(");
			for (int i = 0; i < this.Parameters.Count; i++)
			{
				Parameter par = this.Parameters[i];
				if (par.IsAssigned)
				{
					AssignableReadOnlyDictionary asgs = par.Value.AsReadOnlyDictionary;
					string bracketLeft = string.Empty;
					string bracketRight = string.Empty;
					if (asgs.Count > 1)
					{
						bracketLeft = "{";
						bracketRight = "}";
					}
					// An assigned parameter is taken to hold at least one value.
					IAssignable v = asgs[0];
					exprBuilder.Append(bracketLeft);
					exprBuilder.Append(v.ToFlatExpression());
					for (int j = 1; j < asgs.Count; j++)
					{
						exprBuilder.Append(",");
						v = asgs[j];
						exprBuilder.Append(v.ToFlatExpression());
					}
					exprBuilder.Append(bracketRight);
				}
			}
			exprBuilder.Append(")");
			return exprBuilder.ToString();
		}

		/// <summary>
		/// This has the same layout as ToFlatExpression, but each value is written with
		/// ToExpression.
		/// </summary>
		public virtual string ToExpression()
		{
			StringBuilder exprBuilder = new StringBuilder();
			exprBuilder.Append(this.Name.Replace(" ", string.Empty));
			exprBuilder.Append("(");
			for (int i = 0; i < this.Parameters.Count; i++)
			{
				Parameter par = this.Parameters[i];
				if (par.IsAssigned)
				{
					AssignableReadOnlyDictionary asgs = par.Value.AsReadOnlyDictionary;
					string bracketLeft = string.Empty;
					string bracketRight = string.Empty;
					if (asgs.Count > 1)
					{
						bracketLeft = "{";
						bracketRight = "}";
					}
					IAssignable v = asgs[0];
					exprBuilder.Append(bracketLeft);
                    exprBuilder.Append(v.ToExpression());
                    for (int j = 1; j < asgs.Count; j++)
					{
						exprBuilder.Append(",");
						v = asgs[j];
						exprBuilder.Append(v.ToExpression());
					}
					exprBuilder.Append(bracketRight);
				}
			}
			exprBuilder.Append(")");
			return exprBuilder.ToString();
		}

		#endregion
	}
}
