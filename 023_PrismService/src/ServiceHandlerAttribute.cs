using System;

namespace Prism.Service
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  public class ServiceHandlerAttribute : Attribute
  {
    /// <summary>
    /// intended for a singleton handler (matches the type name)
    /// </summary>
    public ServiceHandlerAttribute()
    {
    }

    /// <summary>
    /// The name is the key requests use to pick this handler.
    /// </summary>
    public ServiceHandlerAttribute(string name)
    {
      Name = name;
    }

    public string Name
    {
      get;
      private set;
    }
  }
}
