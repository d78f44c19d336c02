/*
 * View models for editing an action. ActionEditorViewModel wraps an ActionBase and exposes one
 * ParameterViewModel per parameter of that action. ParameterViewModel wraps one IntelliParameter
 * and holds a link back to its editor. ValueViewModel wraps one possible value and holds a link
 * back to its ParameterViewModel. Each constructor passes its parent or environment to the
 * BindableObject base and rejects null arguments.
 */
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using System;
using LanveRel.IntelliAppServices.Parameters;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.ActionEditor
{
    /// <summary>
    /// View model for an action
    /// </summary>
    public class ActionEditorViewModel : BindableObject
    {
        #region Constructors & initilization

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="env">Host rnviornment</param>
        /// <param name="action">Action</param>
        public ActionEditorViewModel(Environment env, ActionBase action)
            : base(env)
        {
            // These checks run after base(env) has already received env, so a null env reaches the
            // base constructor before it is rejected here.
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(action, "action");

            Action = action;
            Environment = env;

            // Action must be assigned before this call, because the parameter query reads
            // Action.Parameters.
            this.CreateChildren();
        }

        private void CreateChildren()
        {
            // Parameters is a deferred LINQ query, so Action.Parameters is read and new
            // ParameterViewModel objects are built on every enumeration. Enumerating twice gives
            // two separate sets of view models, and a parameter added to the action later appears
            // on the next enumeration.
            this.Parameters = from p in this.Action.Parameters
                              select new ParameterViewModel(this, p);
        }

        #endregion

        #region Interface

        public Environment Environment { get; private set; }

        public ActionBase Action { get; private set; }

        public IEnumerable<ParameterViewModel> Parameters { get; private set; }

        #endregion
    }

    /// <summary>
    /// View model for a possible value
    /// </summary>
    public class ValueViewModel : BindableObject
    {
        #region Constructors & initilization

        /// <summary>
        /// Internal, so only this assembly creates values; both the parent parameter and the value
        /// must be non-null.
        /// </summary>
        internal ValueViewModel(ParameterViewModel parent, object value)
            : base(parent)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            PrismNullArgumentException.VerifyNotNull(value, "value");

            this.Parent = parent;
            this.Value = value;
        }

        #endregion

        #region Interface

        public ParameterViewModel Parent { get; private set; }

        public object Value { get; private set; }

        #endregion
    }

    /// <summary>
    /// View model for an intelli-parameter editor
    /// </summary>
    public class ParameterViewModel : BindableObject
    {
        #region Constructors & initilization

        /// <summary>
        /// Internal, so parameter view models are created inside this assembly, as the editor's
        /// Parameters query does.
        /// </summary>
        internal ParameterViewModel(ActionEditorViewModel parent, IntelliParameter parameter)
            : base(parent)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            PrismNullArgumentException.VerifyNotNull(parameter, "parameter");

            this.Parent = parent;
            this.Parameter = parameter;
        }

        #endregion

        #region Interface

        public ActionEditorViewModel Parent { get; private set; }

        public IntelliParameter Parameter { get; private set; }

        #endregion
    }
}
