/*
 * Serializable WCF fault detail that names a missing argument, with static checks that throw it as
 * a FaultException<NullFault> for a service client to receive.
 */
using System.Runtime.Serialization;
using System.ServiceModel;


using System.Runtime.CompilerServices;



namespace Prism.Runtime.Base.Faults
{
  [DataContractAttribute]
  public class NullFault
  {
    string argumentName;
    [DataMember]
    public string ArgumentName { [MethodImpl(MethodImplOptions.NoInlining)] get { return argumentName; } [MethodImpl(MethodImplOptions.NoInlining)] set { argumentName = value; } }


    [MethodImpl( MethodImplOptions.NoInlining )]
    public NullFault(string argumentName)
    {
      this.ArgumentName = argumentName;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void VerifyString(string argument, string argumentName)
    {
      // Null and empty both fail here, yet the reason text speaks only of null.
      if (string.IsNullOrEmpty(argument))
      {
        throw GenerateFaultException(argumentName);
      }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Verify(object argument, string argumentName)
    {
      // Only null fails, and an empty string passes.
      if (argument == null)
      {
        throw GenerateFaultException(argumentName);
      }
    }



    /// <summary>
    /// Builds the exception but does not throw it, so callers such as the Verify methods must throw
    /// it themselves.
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
