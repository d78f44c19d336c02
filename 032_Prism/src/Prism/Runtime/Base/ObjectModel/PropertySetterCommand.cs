/*
 * A command that, when executed with a parameter, assigns that parameter to a property reached
 * from a root object by a PropertyPath. The constructor resolves the path once into a target
 * object and a PropertyInfo. It then installs SetValue as the base command's execute handler.
 * SetValue converts string parameters to a few primitive types and returns null as the command
 * result.
 */
#region using

using System;
using System.Reflection;
using System.Windows;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

#endregion

namespace Prism.Runtime.Base.ObjectModel
{
   [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
   public class PropertySetterCommand
      : GenericCommand
   {
      #region Ctor

      public PropertySetterCommand(object instance, string property)
         : this(instance, new PropertyPath(property))
      {
      }

      public PropertySetterCommand(object instance, PropertyPath property)
         : base((GenericArgReturnCallback<object, object>)null, (Predicate<object>)null)
      {
         PrismNullArgumentException.VerifyNotNull(instance, "instance");
         PrismNullArgumentException.VerifyNotNull(property, "property");

         this.RootInstance = instance;
         this.Property = property;

         // The return value is ignored. The two checks below throw instead when either out value
         // stayed null, so a path that does not resolve fails at construction, not at execution.
         Tools.Properties.TryResolve(instance, property, out _propertyInfo, out _targetInstance);

         PrismNullArgumentException.VerifyNotNull(_targetInstance, "_targetInstance");
         PrismNullArgumentException.VerifyNotNull(_propertyInfo, "_propertyInfo");

         ExecuteHandler = new GenericArgReturnCallback<object, object>(SetValue);
      }

      #endregion Ctor

      #region Methods

      private object SetValue(object value)
      {
         // A value the property type accepts, or null, is assigned as it is. Otherwise only
         // strings are converted, so XAML string parameters such as "True" or "42" can set bool or
         // numeric properties.
         if (value != null && !_propertyInfo.PropertyType.IsInstanceOfType(value))
         {
            // A non-string mismatch throws; for example, an int 5 for a double property throws,
            // because an int is not an instance of double.
            if (value is string)
            {
               // Only the exact types listed convert. A string "42" for an int? property matches
               // none of them and throws NotImplementedException. A bad string, such as "abc" for
               // bool, throws FormatException from the Parse call.
               if (_propertyInfo.PropertyType == typeof(bool))
                  value = bool.Parse((string)value);
               else if (_propertyInfo.PropertyType == typeof(double))
                  value = double.Parse((string)value);
               else if (_propertyInfo.PropertyType == typeof(float))
                  value = float.Parse((string)value);
               else if (_propertyInfo.PropertyType == typeof(int))
                  value = int.Parse((string)value);
               else if (_propertyInfo.PropertyType == typeof(byte))
                  value = byte.Parse((string)value);
               else if (_propertyInfo.PropertyType == typeof(long))
                  value = long.Parse((string)value);
               else if (_propertyInfo.PropertyType == typeof(short))
                  value = short.Parse((string)value);
               else
                  throw new NotImplementedException();
            }
            else
               throw new NotImplementedException();
         }

         // A value of a derived type passes the type check above and is assigned here as it
         // is.
         _propertyInfo.SetValue(_targetInstance, value, null);
         // The command result is always null, whatever was assigned.
         return null;
      }

      #endregion Methods

      #region Properties

      public object RootInstance { get; private set; }
      public PropertyPath Property { get; private set; }

      #endregion Properties

      #region Fields

      private object _targetInstance;
      private PropertyInfo _propertyInfo;
      #endregion Fields
   }
}
