using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model.Instructions
{
  /// <summary>
  /// Wrappers for IXmlAble to help in describing the Column's instructions.
  /// </summary>
  public class Instructions : ObservableCollection<Instruction>, IXmlAble
  {
    public Instructions()
    {
    }

    public Instructions(XElement root)
    {
      LoadXml(root);
    }

    public bool IsEmpty
    {
      get { return Count == 0; }
    }

    protected override void InsertItem(int index, Instruction c)
    {
      base.InsertItem(index, c);
    }

    protected override void SetItem(int index, Instruction c)
    {
      base.SetItem(index, c);
    }
    
    protected override void ClearItems()
    {
      base.ClearItems();
    }

    protected override void RemoveItem(int index)
    {
      base.RemoveItem(index);
    }

    public virtual XElement GetXml()
    {
      // Each instruction is written under its type name, which Create uses to find the type again.
      return new XElement(GetType().Name, this.Select(instruction => instruction.GetXml()));
    }

    public void LoadXml(XElement root)
    {
      PrismNullArgumentException.VerifyNotNull(root, "root");
      root = root.Get(this, false);

      // Elements whose type cannot be resolved yield null and are skipped, so unknown instructions
      // are dropped silently.
      foreach (XElement instructionRoot in root.Elements())
      {
        var instruction = Instruction.Create(instructionRoot);
        if (instruction != null)
        {
          this.Add(instruction);
        }
      }
    }
  }

  /// <summary>
  /// Abstract class that in charge of saving and loading her derived classes
  /// </summary>
  public abstract class Instruction : IXmlAble
  {
    public virtual XElement GetXml()
    {
      XElement root = new XElement(GetType().Name);
      return root;
    }

    public virtual void LoadXml(XElement root)
    {
    }

    /// <summary>
    /// Create an instance of the IXmlAble object defined in the xml 
    /// </summary>
    /// <param name="root">the xml of the IXmlAble object</param>
    /// <returns>The wanted IXmlAble object</returns>
    public static Instruction Create(XElement root)
    {
      Instruction instruction = null;

      // The element name must match a class name in this namespace and assembly; the lookup does
      // not throw when none is found.
      string typeName = "LanveRel.InformationSourceManager.Abacus.Model.Instructions." + root.Name;
      Type type = typeof(Instruction).Assembly.GetType(typeName, false);

      if (type == null)
      {
        return null;
      }

      try
      {
        // The type needs a public parameterless constructor. On failure the error is reported and
        // null, or the instance created before LoadXml failed, is returned.
        instruction = (Instruction)Activator.CreateInstance(type);
        instruction.LoadXml(root);
      }
      catch (Exception ex)
      {
        ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Instruction.TryCreate"));
      }

      return instruction;
    }
  }
}
