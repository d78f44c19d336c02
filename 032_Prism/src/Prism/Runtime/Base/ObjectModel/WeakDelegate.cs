/*
 * Wraps a delegate as its MethodInfo plus a target held in one of three ways. A static method
 * keeps no target. The target is held by a strong reference when asked, or when the declaring type
 * name contains "+<>". Otherwise it is held by a weak reference. Invoke checks IsAlive, then calls
 * the method by reflection on Instance, and returns false without invoking once a weakly held
 * target has been collected.
 */
#region using

using System;
using System.Linq;
using System.Reflection;
using Prism.Runtime.Base.Exceptions;

#endregion

namespace Prism.Runtime.Base.ObjectModel
{
   /// <summary>
   /// Delegate implementation holding its target by a weak reference
   /// </summary>
   [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
   public class WeakDelegate
   {
      #region Ctor

      public WeakDelegate(Delegate handler)
         : this(handler, false)
      {
      }

      public WeakDelegate(Delegate handler, bool keepReference)
      {
         PrismNullArgumentException.VerifyNotNull(handler, "handler");

         // Types with "+<>" in their name include the nested classes that hold a lambda's captured
         // variables. Such an object may be referenced only by the delegate, so a weak reference
         // could let it be collected right away.
         var anonymous = (handler.Method.DeclaringType.ToString().Contains("+<>"));

         if (handler.Method.IsStatic)
            _isStatic = true;
         else if (keepReference || anonymous)
            _instanceRef = handler.Target;
         else
         {
            _weakRef = new WeakReference(handler.Target);
         }

         Method = handler.Method;
      }

      #endregion Ctor

      #region Methods

      public bool Invoke()
      {
         return Invoke(null);
      }

      public bool Invoke(object[] args)
      {
         if (!this.IsAlive)
            return false;

         if (args == null)
            args = new object[0];

         Method.Invoke(Instance, args);
         return true;
      }

      #endregion Methods

      #region Properties

      public bool KeepReference
      {
         // True in the "+<>" case too, not just when keepReference was passed.
         get { return _instanceRef != null; }
      }

      /// <summary>
      /// Property IsAlive.
      /// </summary>
      public bool IsAlive
      {
         get { return _isStatic || _instanceRef != null || _weakRef.IsAlive; }
      }

      /// <summary>
      /// Property Instance.
      /// </summary>
      internal object Instance
      {
         get
         {
            if (_isStatic)
               return null;
            else if (_instanceRef != null)
               return _instanceRef;
            else
               return _weakRef.Target;
         }
      }

      /// <summary>
      /// Property Method.
      /// </summary>
      public MethodInfo Method { get; private set; }
      #endregion Properties

      #region Fields

      private bool _isStatic;
      private object _instanceRef;
      private WeakReference _weakRef;

      #endregion Fields
   }
}
