/*
 * A GenericCommand that keeps a reference to the view model hosting it, passing the host to the
 * base along with optional execute and can-execute handlers.
 */
using System;
using System.Windows;
using Prism.Runtime.AES.Host;
using Prism.Dravovex.ViewModels;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Dravovex.ViewModels
{
  public class ViewModelCommand<TEnvironment,TViewModel> : GenericCommand
      where TEnvironment : Environment
      where TViewModel : ViewModelBase<TEnvironment>
   {
      public ViewModelCommand(TViewModel host) : this(host, null, null)
      {
      }

      public ViewModelCommand(TViewModel host, GenericArgReturnCallback<object, object> executeHandler, Predicate<object> canExecuteHandler)
          : base(host, executeHandler, canExecuteHandler)
      {
         // Base constructors run first, so the host has already reached GenericCommand before it
         // is checked here.
         PrismNullArgumentException.VerifyNotNull(host, "host");

         ViewModel = host;
      }

      public TViewModel ViewModel
      {
         get;
         private set;
      }
   }
}
