/*
 * Static helpers that attach and detach WPF bindings and property-change handlers in code. The
 * Bind/UnBind pairs on a DependencyProperty create or clear a Binding on a target. The handler
 * pairs subscribe an EventHandler to value changes of a source property, found by name through
 * TypeDescriptor or given as a DependencyProperty. A handler added with Bind is removed only by
 * the matching UnBind given the same source, property and handler instance.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace Prism.Dravovex
{
    public static class BindingTools
    {
        #region Public methods

        /// <summary>
        /// Extension form on any object: binds target.property to the path sourceProperty on source
        /// in the given mode, with no converter. All arguments are checked before any binding is
        /// made.
        /// </summary>
        public static void Bind(this object source, string sourceProperty, DependencyObject target,
                                DependencyProperty property, BindingMode mode)
        {
            PrismNullArgumentException.VerifyNotNull(source, "source");
            PrismNullArgumentException.VerifyNotNullOrEmpty(sourceProperty, "sourceProperty");
            PrismNullArgumentException.VerifyNotNull(target, "target");
            PrismNullArgumentException.VerifyNotNull(property, "property");

            Binding binding = new Binding(sourceProperty) { Mode = mode, Source = source };

            BindingOperations.SetBinding(target, property, binding);
        }

        /// <summary>
        /// Same as the extension overload but with a converter; the converter is not checked, and a
        /// null one leaves the binding without a converter.
        /// </summary>
        public static void Bind(object source, string sourceProperty, DependencyObject target,
                        DependencyProperty property, IValueConverter converter, BindingMode mode)

        {
            PrismNullArgumentException.VerifyNotNull(source, "source");
            PrismNullArgumentException.VerifyNotNullOrEmpty(sourceProperty, "sourceProperty");
            PrismNullArgumentException.VerifyNotNull(target, "target");
            PrismNullArgumentException.VerifyNotNull(property, "property");

            Binding binding = new Binding(sourceProperty) 
                        { Mode = mode, Source = source, Converter = converter };

            BindingOperations.SetBinding(target, property, binding);
        }

        /// <summary>
        /// Detaches the bindings
        /// </summary>
        /// <param name="target"></param>
        /// <param name="property"></param>
        public static void UnBind(this DependencyObject target, DependencyProperty property)
        {
            // Unlike Bind, null arguments are ignored rather than rejected.
            if (target == null || property == null)
            {
                return;
            }

            BindingOperations.ClearBinding(target, property);
        }

        /// <summary>
        /// Detaches the bindings restoring the given property of the given matching source object
        /// </summary>
        /// <param name="target"></param>
        /// <param name="property"></param>
        /// <param name="source"></param>
        /// <param name="sourcePropertyName"></param>
        /// <param name="restoreSourceValue"></param>
        public static void UnBind(DependencyObject target, DependencyProperty property, object source, 
            string sourcePropertyName, bool restoreSourceValue)
        {
            if (target == null || property == null)
            {
                return;
            }

            // Stays null unless restoreSourceValue is true, so the write-back at the end is
            // skipped in that case.
            object propValue = null;

            if (restoreSourceValue)
            {
                // Read before ClearBinding so that the value the source held while bound is what
                // gets written back afterwards.
                propValue = Prism.Runtime.Base.Tools.Properties.GetValue(source, sourcePropertyName);
            }

            BindingOperations.ClearBinding(target, property);

            // A null source value is never written back to the source here.
            if (source != null && propValue != null)
            {
                Prism.Runtime.Base.Tools.Properties.SetValue(source, sourcePropertyName, propValue);
            }
        }

        public static void Bind(object source, string propertyName, EventHandler valueChangedHandler)
        {
            PrismNullArgumentException.VerifyNotNull(source, "source");
            PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");

            // Looks up the property by exact, case-sensitive name among those TypeDescriptor
            // reports for this instance, taking the first match.
            var descriptor =
                TypeDescriptor.GetProperties(source).OfType<PropertyDescriptor>().
                    Where(p => p.Name.Equals(propertyName)).FirstOrDefault();

            descriptor.AddValueChanged(source, valueChangedHandler);
        }

        public static void Bind(DependencyObject source, DependencyProperty sourceProperty, 
                                EventHandler valueChangedHandler)
        {
            PrismNullArgumentException.VerifyNotNull(source, "source");
            PrismNullArgumentException.VerifyNotNull(sourceProperty, "sourceProperty");

            // The descriptor is resolved against the runtime type of source rather than the
            // declaring type of the property.
            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(sourceProperty,
                                                                            source.GetType());

            descriptor.AddValueChanged(source, valueChangedHandler);
        }

        public static void UnBind(DependencyObject source, DependencyProperty sourceProperty, 
                                EventHandler valueChangedHandler)
        {
            PrismNullArgumentException.VerifyNotNull(source, "source");
            PrismNullArgumentException.VerifyNotNull(sourceProperty, "sourceProperty");

            DependencyPropertyDescriptor descriptor = DependencyPropertyDescriptor.FromProperty(sourceProperty,
                                                                            source.GetType());

            // RemoveValueChanged only detaches a handler equal to the one added, so callers must
            // pass the same delegate they gave to Bind.
            descriptor.RemoveValueChanged(source, valueChangedHandler);
        }

        public static void UnBind(object source, string propertyName, EventHandler valueChangedHandler)
        {
            PrismNullArgumentException.VerifyNotNull(source, "source");
            PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");

            var descriptor =
                TypeDescriptor.GetProperties(source).OfType<PropertyDescriptor>().
                    Where(p => p.Name.Equals(propertyName)).FirstOrDefault();

            // Looks up the descriptor the same way as the matching Bind, so the removal targets
            // the property the handler was added to.
            descriptor.RemoveValueChanged(source, valueChangedHandler);
        }

        #endregion
    }
}
