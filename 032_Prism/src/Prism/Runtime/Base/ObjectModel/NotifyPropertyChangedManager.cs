/*
 * Raises PropertyChanged on behalf of a host object. RaisePropertyChanged gets event args for the
 * name from BindableObject and hands them to the host, which does the actual raising.
 */
#region using

using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Prism.Runtime.Base.Exceptions;

#endregion

namespace Prism.Runtime.Base.ObjectModel
{
   /// <summary>
   /// Manager class for handling INotifyPropertyChanged verifications and raising
   /// PropertyChanged event.
   /// </summary>
   [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
   public class NotifyPropertyChangedManager
   {
      #region Ctor

      public NotifyPropertyChangedManager(IManagedNotifyPropertyChanged host)
      {
         // A null host throws here, so Host is never null afterwards.
         PrismNullArgumentException.VerifyNotNull(host, "host");
         this.Host = host;
      }

      #endregion Ctor

      #region Methods

      public void RaisePropertyChanged(string propertyName)
      {
         Host.RaisePropertyChanged(BindableObject.GetPropertyChangedEventArgs(propertyName));
      }


      /// <summary>
      /// Marked Conditional("DEBUG"), so calls to it are dropped from builds where DEBUG is not
      /// defined.
      /// </summary>
      [Conditional("DEBUG")]
      private void VerifyProperty(string propertyName)
      {
      }

      #endregion Methods

      #region Properties

      public IManagedNotifyPropertyChanged Host { get; private set; }

      #endregion Properties
   }
}
