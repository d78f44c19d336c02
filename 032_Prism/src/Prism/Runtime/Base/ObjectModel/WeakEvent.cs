/*
 * A named event whose subscribers are held through WeakDelegate, so subscribing does not by itself
 * keep a weakly held target alive. Add checks that each handler takes two parameters matching
 * object and TArgs before storing it. Raise calls a snapshot of the handlers and drops any whose
 * target has been collected, and Remove also prunes dead ones while it searches. The static Try
 * helpers accept a null event, and the ref overloads create the event on first add or release it
 * once it is empty.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Runtime.Base.Exceptions;

#endregion

namespace Prism.Runtime.Base.ObjectModel
{
   [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
   public class WeakEvent<TArgs>
   {
      static string exceptionMessage_invalidDelegateSignature =
            "Delegate signature doesnt match requested.";
      private List<WeakDelegate> _handlers;

      private Type[] _expectedHandlerParameters =
         new Type[] { typeof(object), typeof(TArgs) };

      public WeakEvent(string name)
      {
         PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");
         this.Name = name;
      }

      public void Clear()
      {
         if (this.IsEmpty)
            return;

         // The list is replaced, not cleared in place, so a Raise already iterating its own
         // snapshot is unaffected.
         this._handlers = new List<WeakDelegate>();
      }

      public void Add(Delegate handler)
      {
         if (handler == null)
            return;

         this.Add(new WeakDelegate(handler));
      }

      public void Add(WeakDelegate handler)
      {
         if (handler == null)
            return;

         var signatures = handler.Method.GetParameters();
         if (signatures.Length != _expectedHandlerParameters.Length)
            throw new InvalidOperationException(exceptionMessage_invalidDelegateSignature);

         for (int i = 0; i < signatures.Length; i++)
         {
            // Each parameter must equal the expected type or derive from it. With TArgs as
            // EventArgs, a handler taking (string, PropertyChangedEventArgs) is accepted, because
            // string derives from object.
            if (signatures[i].ParameterType != _expectedHandlerParameters[i] &&
               !signatures[i].ParameterType.IsSubclassOf(_expectedHandlerParameters[i]))
               throw new InvalidOperationException(exceptionMessage_invalidDelegateSignature);
         }

         if (this._handlers == null)
            this._handlers = new List<WeakDelegate>();

         this._handlers.Add(handler);
      }

      public void Remove(Delegate handler)
      {
         if (handler == null)
            return;

         if (this.IsEmpty)
            return;

         // The index advances only when nothing was removed, because RemoveAt shifts the next
         // handler into position i. A match needs the same target object by reference and the same
         // method, so an equal but distinct target stays subscribed.
         for(int i=0; i<_handlers.Count; )
         {
            if (!_handlers[i].IsAlive || 
                ( _handlers[i].Instance == handler.Target && _handlers[i].Method == handler.Method ))
               this._handlers.RemoveAt(i);
            else
               i++;
         }
      }

      public void Raise(object owner, TArgs arguments)
      {
         if (this.IsEmpty)
            return;

         var parameters = new object[] { owner, arguments };

         // Iterating a copy lets handlers be removed during the loop, including a handler that
         // unsubscribes itself.
         foreach(var handler in this._handlers.ToArray())
         {
            if (!handler.Invoke(parameters))
               _handlers.Remove(handler);
         }
      }

      public bool IsEmpty
      {
         get { return (this._handlers == null || this._handlers.Count == 0); }
      }

      public string Name { get; private set; }


      public static void TryRaise(WeakEvent<TArgs> e, object owner, TArgs args)
      {
         if (e == null || e.IsEmpty)
            return;

         e.Raise(owner, args);
      }

      public static void TryRemove(WeakEvent<TArgs> instance, Delegate handler)
      {
         if (instance == null)
            return;

         instance.Remove(handler);
      }

      public static void TryAdd(ref WeakEvent<TArgs> e, string eventName, Delegate handler)
      {
         if (handler == null)
            return;

         if (e == null)
            e = new WeakEvent<TArgs>(eventName);

         e.Add(handler);
      }

      public static void TryRemove(ref WeakEvent<TArgs> e, Delegate handler, bool releaseIfCleared)
      {
         if (e == null || handler == null)
            return;

         e.Remove(handler);

         if (releaseIfCleared && e.IsEmpty)
            e = null;
      }
   }
}
