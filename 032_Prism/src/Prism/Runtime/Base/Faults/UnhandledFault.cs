/*
 * Copies the details of an exception into plain string properties marked DataMember, so they can
 * travel to a WCF client as fault detail where the exception object itself would not. The
 * constructor fills them from the given exception and one level of its inner exception. The class
 * also carries the same static argument checks as NullFault, which raise FaultException<NullFault>
 * rather than this type.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;


using System.Runtime.CompilerServices;


namespace Prism.Runtime.Base.Faults
{
  [DataContractAttribute]
  public class UnhandledFault
  {
    private string exceptionType;
    /// <summary>
    /// The name of the exception typle thrown.
    /// </summary>
    [DataMember]
    public string ExceptionType { [MethodImpl(MethodImplOptions.NoInlining)]get { return exceptionType; } [MethodImpl(MethodImplOptions.NoInlining)]set { exceptionType = value; } }

    string failedMethod;
    /// <summary>
    /// The name of the method where the exception is thrown.
    /// </summary>
    [DataMember]
    public string FailedMethod { [MethodImpl(MethodImplOptions.NoInlining)]get { return failedMethod; } [MethodImpl(MethodImplOptions.NoInlining)]set { failedMethod = value; } }

    string failedClass;
    /// <summary>
    /// The source of the exception.
    /// </summary>
    [DataMember]
    public string FailedClass { [MethodImpl(MethodImplOptions.NoInlining)]get { return failedClass; } [MethodImpl(MethodImplOptions.NoInlining)]set { failedClass = value; } }


    string exceptionstacktrace;
    /// <summary>
    /// The stacktrace string of the exception.
    /// </summary>
    [DataMember]
    public string ExceptionStacktrace { [MethodImpl(MethodImplOptions.NoInlining)]get { return exceptionstacktrace; } [MethodImpl(MethodImplOptions.NoInlining)]set { exceptionstacktrace = value; } }

    string innerExceptionType;
    /// <summary>
    /// The name of the inner exception type.
    /// </summary>
    [DataMember]
    public string InnerExceptionType { [MethodImpl(MethodImplOptions.NoInlining)]get { return innerExceptionType; } [MethodImpl(MethodImplOptions.NoInlining)]set { innerExceptionType = value; } }

    string innerExceptionMessage;
    /// <summary>
    /// The message of the inner exception
    /// </summary>
    [DataMember]
    public string InnerExceptionMessage { [MethodImpl(MethodImplOptions.NoInlining)]get { return innerExceptionMessage; } [MethodImpl(MethodImplOptions.NoInlining)]set { innerExceptionMessage = value; } }

    string innerExceptionStack;
    /// <summary>
    /// The stacktrace string of the inner exception.
    /// </summary>
    [DataMember]
    public string InnerExceptionStack { [MethodImpl(MethodImplOptions.NoInlining)]get { return innerExceptionStack; } [MethodImpl(MethodImplOptions.NoInlining)]set { innerExceptionStack = value; } }

    string exceptionString;
    /// <summary>
    /// The output of the ToString() method
    /// </summary>
    [DataMember]
    public string ExceptionString { [MethodImpl(MethodImplOptions.NoInlining)]get { return exceptionString; } [MethodImpl(MethodImplOptions.NoInlining)]set { exceptionString = value; } }


    /// <summary>
    /// A null exception leaves every property null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public UnhandledFault(Exception ex)
    {
      SetException(ex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetException(Exception ex)
    {
      if (ex == null){return;}

      FailedClass = ex.Source;
      // TargetSite can be null, for example for an exception that was created but never thrown, so
      // the name falls back to null.
      FailedMethod = ex.TargetSite != null ? ex.TargetSite.Name : null;
      // Full type name with namespace, such as System.InvalidOperationException.
      ExceptionType = ex.GetType().ToString();
      // Exception.ToString includes the message, the stack trace and the whole inner-exception
      // chain, so inner exceptions deeper than one level survive only here.
      ExceptionString = ex.ToString();
      // Null when the exception was never thrown.
      ExceptionStacktrace = ex.StackTrace;
      // Only the direct inner exception is captured in the Inner properties.
      SetInnerException(ex.InnerException);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetInnerException(Exception ex)
    {
      // Without an inner exception the three Inner properties stay null.
      if (ex == null){return;}

      InnerExceptionType = ex.GetType().ToString();
      InnerExceptionMessage = ex.Message;
      InnerExceptionStack = ex.StackTrace;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void VerifyString(string argument, string argumentName)
    {
      // Null and empty both fail.
      if (string.IsNullOrEmpty(argument)) 
      {
        throw GenerateFaultException(argumentName);
      }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Verify(object argument, string argumentName)
    {
      if (argument == null)
      {
        throw GenerateFaultException(argumentName);
      }
    }



    /// <summary>
    /// Returns the exception unthrown, and the Verify methods throw it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FaultException<NullFault> GenerateFaultException(string argumentName)
    {
      NullFault fault = new NullFault(argumentName);
      FaultReason reason = new FaultReason("argument cannot be null.");
      FaultException<NullFault> exception = new FaultException<NullFault>(fault, reason);

      return exception;
    }
  }
}
