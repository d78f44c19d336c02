using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Commands;

namespace Prism.Runtime.AES.Commands
{
  /// <summary>
  /// Base for document commands that can carry a custom context string, which is saved under the
  /// "CusCon" key.
  /// </summary>
  public abstract class CCCommand : DocCommand
  {

    public CCCommand(IContext document)
      : base(document)
    {
    }

    public CCCommand(IContext document, object[] args)
      : base(document, args)
    {
    }

    private const string _CCKey = "CusCon";
    private string _cc;
    /// <summary>
    /// Gets whether the command has a custom context.
    /// </summary>
    public bool HasCustomContext
    {
      get
      {
        // Null and empty both count as no custom context.
        return _cc != null && _cc.Length > 0;
      }
    }

    /// <summary>
    /// The custom context that the command should run at.
    /// </summary>
    public string CustomContext
    {
      get
      {
        return _cc;
      }
      set
      {
        _cc = value;
      }
    }

    /// <summary>
    /// This method is used to serialize the command data (shouldn't include the common serialization requirements).
    /// </summary>
    protected override void SerializeCommandData(Prism.Runtime.Common.Serialization.GenericDictionary cmdata)
    {
      // A null context is not written. An empty one is written, although HasCustomContext reports
      // false for it.
      if (_cc != null)
        cmdata.Add(_CCKey, _cc);
    }
    /// <summary>
    /// This method is used to deserialize the command data.
    /// </summary>
    protected override void DeserializeCommandData(Prism.Runtime.Common.Serialization.GenericDictionary cmdata)
    {
      // A missing key leaves the current value unchanged.
      if (cmdata.ContainsKey(_CCKey))
        _cc = cmdata[_CCKey];
    }
  }
}
