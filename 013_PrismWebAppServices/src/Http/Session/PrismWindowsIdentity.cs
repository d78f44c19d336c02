/*
 * Adapts an optional WindowsIdentity to IIdentity, returning an empty name and an unauthenticated
 * state when none was given, and always reporting "Windows" as the authentication type. It can be
 * serialized only across app domains, where it is written out as a GenericIdentity with the same
 * name and type, so the receiving domain rebuilds that class instead of this one.
 */
using System;
using System.Reflection;
using System.Security.Principal;
using System.Runtime.Serialization;

using Prism.PAS.Configuration;
using Prism.Web.AppServices.Http.Security;
// (namespace Prism.Mapping is declared nowhere and nothing from it is used) using Prism.Mapping;
// (namespace Prism.DDI is declared nowhere and nothing from it is used) using Prism.DDI;

namespace Prism.Web.AppServices.Http.Session
{
  public class PrismWindowsIdentity : IIdentity, ISerializable
  {
    private WindowsIdentity _identity;
    private int _id;

    /// <summary>
    /// Chains to the other constructor with null, so every member falls back to an empty string or
    /// false.
    /// </summary>
    public PrismWindowsIdentity() : this(null) { }
    public PrismWindowsIdentity(WindowsIdentity identity)
    {
      _identity = identity;
    }

    #region IIdentity Members
    /// <summary>
    /// Returns the full account name, the same value as Name.
    /// </summary>
    public virtual string FirstName
    {
      get { return _identity != null ? _identity.Name : String.Empty; }
    }

    public string AuthenticationType
    {
      get { return "Windows"; }
    }

    public bool IsAuthenticated
    {
      get { return (_identity != null && _identity.IsAuthenticated); }
    }

    public string Name
    {
      get { return _identity != null ? _identity.Name : String.Empty; }
    }

    #endregion

    #region ISerializable Members
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (context.State == StreamingContextStates.CrossAppDomain)
      {
        // SetType plus copying the GenericIdentity's serializable fields into info makes the
        // stream deserialize as a GenericIdentity; every other streaming context throws below.
        GenericIdentity newIdentity = new System.Security.Principal.GenericIdentity(Name, AuthenticationType);
        info.SetType(newIdentity.GetType());
        MemberInfo[] members = FormatterServices.GetSerializableMembers(newIdentity.GetType());
        object[] memberValues = FormatterServices.GetObjectData(newIdentity, members);
        for (int i = 0; i < members.Length; i++)
        {
          info.AddValue(members[i].Name, memberValues[i]);
        }
      }
      else
      {
        throw new InvalidOperationException("Serialization not supported");
      }
    }
    #endregion

  }
}
