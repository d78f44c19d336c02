using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace Prism.Runtime.Base.ObjectModel {
    /// <summary>
    /// Observes an <see cref="INotifyPropertyChanged"/> instance and creates a
    /// target object when the specified source property has changed.
    /// </summary>
    /// <typeparam name="SourceModelType">The type of the source model object,
    /// which is gathering source.</typeparam>
    /// <typeparam name="TargetModelType">The type of the target model object,
    /// which is receiving the conversion output.</typeparam>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ModelPropertyWrapper<SourceModelType,TargetModelType> where SourceModelType : INotifyPropertyChanged {
        // Fields
        private PropertyInfo _targetProperty;
        /// <summary>
        /// The conversion handler. Once it is collected, changes are silently ignored.
        /// </summary>
        private WeakDelegate _targetValueCreationHandler;
        /// <summary>
        /// Held weakly so the wrapper never keeps the target object alive.
        /// </summary>
        private WeakReference<TargetModelType> _target;
        /// <summary>
        /// Null whenever the wrapper is stopped, and IsEnabled relies on that.
        /// </summary>
        private PropertyObserver<SourceModelType> _observer;

        // Constructors
        /// <summary>
        /// Instantiates a new instance of the <see cref="ModelPropertyWrapper{A,B}"/>
        /// class.
        /// </summary>
        /// <param name="source">The source object that implements INotifyPropertyChanged,
        /// to which the wrapper is observing.</param>
        /// <param name="target">The target object to which the wrapper is relaying
        /// a converted value to.</param>
        /// <param name="sourceExpression">The lambda expression that targets the
        /// observed class's source property.</param>
        /// <param name="targetExpression">The lambda expression that targets the
        /// target object's target property.</param>
        /// <param name="creationHandler">The callback that handles conversion of
        /// the source-to-the-target type.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModelPropertyWrapper(SourceModelType source, TargetModelType target, Expression<Func<Object>> sourceExpression, Expression<Func<Object>> targetExpression, GenericArgReturnCallback<SourceModelType,Object> creationHandler) {
            // Start only wires up, so the constructor calls Update to give the target its current
            // value at once.
            Start(source, target, sourceExpression, targetExpression, creationHandler);
            Update();
        }

        // Properties
        /// <summary>
        /// Gets an indication of whether the wrapper is currently enabled for
        /// relaying changes.
        /// </summary>
        /// <value>This property is true if the wrapper is enabled for relaying
        /// collection changes; otherwise, false.</value>
        public Boolean IsEnabled { 
            // After Stop the observer is null, so the null test must come before its own flag.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (_observer != null) && _observer.IsEnabled; }
        }

        // Public Methods
        /// <summary>
        /// Forces the wrapper to convert the current state of the observed source
        /// and relay the result to the target property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update() {
            // A stopped wrapper ignores Update.
            if (!IsEnabled)
                return;
            
            // Forced and observed updates share one path, both receiving the whole source object.
            HandleSourceChanged(_observer.Source);
        }

        /// <summary>
        /// Stops the wrapper from relaying collection changes from
        /// source to target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop() {
            // Calling Stop twice is harmless.
            if (!IsEnabled)
                return;

            // The observer is stopped before being dropped so it no longer calls
            // HandleSourceChanged.
            _observer.Stop();
            _observer = null;
            _target = null;
            _targetProperty = null;
            _targetValueCreationHandler = null;
        }

        /// <summary>
        /// Starts the wrapper, but only initializes it without relaying the current
        /// value of the underlying property to the target.
        /// To relay the current value, call <see cref="Update()"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start(SourceModelType source, TargetModelType target, Expression<Func<Object>> sourceExpression, Expression<Func<Object>> targetExpression, GenericArgReturnCallback<SourceModelType,Object> creationHandler) {
            // Restarting stops the previous observer, so only one source is ever observed.
            if (IsEnabled)
                Stop();

            // Validate
            PrismNullArgumentException.VerifyNotNull(source, "source");
            PrismNullArgumentException.VerifyNotNull(target, "target");
            PrismNullArgumentException.VerifyNotNull(sourceExpression, "sourceExpression");
            PrismNullArgumentException.VerifyNotNull(targetExpression, "targetExpression");
            PrismNullArgumentException.VerifyNotNull(creationHandler, "creationHandler");

            _observer = new PropertyObserver<SourceModelType>(source, sourceExpression, HandleSourceChanged);
            // The property is resolved once here and reused for every relay.
            _targetProperty = Tools.Properties.GetPropertyInfo(target, targetExpression);
            _target = new WeakReference<TargetModelType>(target);
            _targetValueCreationHandler = new WeakDelegate(creationHandler);
        }

        // Private Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSourceChanged(SourceModelType source) {
            // A collected target or handler only skips the relay. The observer stays attached
            // until Stop.
            if (!_target.IsAlive || _target.Target == null || !_targetValueCreationHandler.IsAlive)
                return;

            // The handler gets the whole source model, not the property value. Its exceptions
            // arrive wrapped in TargetInvocationException.
            var value = _targetValueCreationHandler.Method.Invoke(_targetValueCreationHandler.Instance, new Object[]{source});
            // The null index means a non-indexed property. A value not assignable to its type
            // throws ArgumentException.
            _targetProperty.SetValue(_target.Target, value, null);
        }
    } //~class
} //~ns
