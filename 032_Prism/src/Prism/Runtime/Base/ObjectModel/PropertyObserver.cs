/*
 * Runs a callback when one named property of a source object changes, without keeping the source
 * alive. Start holds the source through a weak reference and registers with WPF's
 * PropertyChangedEventManager for that property name. The manager delivers events through
 * ReceiveWeakEvent, which invokes the action with the sender. Stop unregisters. IsEnabled, Value
 * and Source fall back to false, null or default once the source is stopped or collected.
 */
#region using

using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

#endregion

namespace Prism.Runtime.Base.ObjectModel
{
   /// <summary>
   ///  Class PropertyObserver.
   /// </summary>
   [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
   public class PropertyObserver<TPropertySource> :
      IWeakEventListener
      where TPropertySource : INotifyPropertyChanged
   {
      #region Methds

      public PropertyObserver(TPropertySource propertySource, string propertyName, Action<TPropertySource> action)
      {
         PrismNullArgumentException.VerifyNotNull(propertySource, "propertySource");
         PrismNullArgumentException.VerifyNotNullOrEmpty(propertyName, "propertyName");
         PrismNullArgumentException.VerifyNotNull(action, "action");

         _action = action;
         _propertyName = propertyName;

         // The constructor starts observing at once, so the action can fire as soon as it returns.
         Start(propertySource);
      }

      /// <summary>
      /// Watches the property named by the lambda, e.g. <c>() =&gt; source.Name</c>.
      /// </summary>
      public PropertyObserver(TPropertySource propertySource, System.Linq.Expressions.Expression<Func<Object>> propertyExpression, Action<TPropertySource> action)
         : this(propertySource, Tools.Properties.GetPropertyName(propertyExpression), action)
      {
      }

      public void Stop()
      {
         // Stopping an observer that is not watching a live source does nothing.
         if (!this.IsEnabled)
            return;

         PropertyChangedEventManager.RemoveListener(this._source.Target, this, this._propertyName);
         this._source = null;
      }

      public void Start(TPropertySource propertySource)
      {
         // Calling Start again switches sources: the old listener is removed first, so one
         // observer watches at most one source at a time.
         if (this.IsEnabled)
            this.Stop();

         // A null source leaves the observer stopped, so Start(null) ends up like Stop.
         if (propertySource == null)
            return;

         this._source = new WeakReference<TPropertySource>(propertySource);
         PropertyChangedEventManager.AddListener(propertySource, this, this._propertyName);
      }

      bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
      {
         if (managerType != typeof(PropertyChangedEventManager))
            return false;

         // The name is compared again even though the listener was registered for it. The
         // comparison is case-sensitive, so "name" does not match "Name" and the call returns
         // false.
         if (!this._propertyName.Equals(((PropertyChangedEventArgs)(object)e).PropertyName))
            return false;

         this._action((TPropertySource)sender);
         return true;
      }

      #endregion Methds

      #region Properties

      /// <summary>
      /// Property IsEnabled.
      /// </summary>
      public bool IsEnabled
      {
         get { return (_source != null) && (_source.IsAlive && _source.Target != null); }
      }

      /// <summary>
      /// Property Value
      /// </summary>
      public object Value
      {
         get
         {
            if (!this.IsEnabled)
               return null;

            // Reads the current value by reflection on each access rather than caching it.
            return Tools.Properties
               .GetPropertyInfo(_source.Target, _propertyName)
               .GetValue(_source.Target, null);
         }
      }

      /// <summary>
      /// Property Source
      /// </summary>
      public TPropertySource Source
      {
         get
         {
            return (this.IsEnabled)
                      ? _source.Target
                      : default(TPropertySource);
         }
      }

      #endregion Properties

      #region Fields

      private string _propertyName;
      private WeakReference<TPropertySource> _source;
      private Action<TPropertySource> _action;

      #endregion Fields
   }
}
