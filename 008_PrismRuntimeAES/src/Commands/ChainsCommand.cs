// BEGIN using declarations
using System.Collections;
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
// END using declarations

namespace Prism.Runtime.AES.Commands
{
  [CommandSettings("ChainsC", true, false)]
  public class ChainsCommand : DocCommand
  {

    /// <summary>
    /// oCommands and oParams are parallel lists. Entry i of oParams holds the Execute arguments for
    /// command i, so both lists must always be added to and cleared together.
    /// </summary>
    private ArrayList oCommands = new ArrayList();
    private ArrayList oParams = new ArrayList();
    public const string Key = "ChainsC";

    public ChainsCommand(IContext document, object[] args)
      : base(document, args)
    {
      // The chain makes all the thing so the events shouldn't be saved
      SupportUndo = true;

    }

    public ChainsCommand(IContext doc)
      : base(doc)
    {
      // The chain makes all the thing so the events shouldn't be saved
      SupportUndo = true;
    }



    public virtual void AddCommand(IDocCommand cmd, params object[] prms)
    {
      // The chain undo the commands by itself (Avoid double undo execution)
      cmd.SupportUndo = false;
      // The chain handles undo itself, so each added command's own undo is switched off. This
      // keeps a step from being undone twice.
      oCommands.Add(cmd);
      oParams.Add(prms);
    }

    /// <summary>
    /// Clears the current command chain.
    /// </summary>
    public void ClearChain()
    {
      oCommands.Clear();
      oParams.Clear();
    }

    public ArrayList Commands
    {
      get
      {
        return oCommands;
      }
    }

    public override object Clone()
    {
      // The clone is an empty chain. Chained commands and their parameters are not copied.
      return new ChainsCommand(_document);
    }

    public override void ExecutionBody()
    {
      for (int i = 0; i < oCommands.Count; i++)
      {
        ICommand cmd = oCommands[i] as ICommand;
        // Execute is found by reflection using that step's parameters. An argument count with no
        // matching Execute overload throws MissingMethodException.
        cmd.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, oCommands[i], (object[])oParams[i]);

        // The chain stops at the first failed step, or when a step's document was disposed by that
        // step. Later steps are not run.
        if (cmd.ExecutionException || cmd is IDocCommand && (cmd as IDocCommand).Document.Disposed)
        {
          _executionException = true;
          return;
        }
      }
    }

    // Undo commands by the chain inverted order.
    public override void Undo()
    {
      // Undo runs from last to first, so each step is undone against the state the later steps
      // left behind.
      for (int i = oCommands.Count - 1; i >= 0; i--)
      {
        ((oCommands[i] as IDocCommand)).Undo();
      }
    }

    public override void Redo()
    {
      for (int i = 0; i < oCommands.Count; i++)
      {
        ((oCommands[i] as IDocCommand)).Redo();
      }
    }


    protected override void SerializeCustomData(XmlTextWriter writer)
    {
      writer.WriteStartElement("ChainCommand");
      // Write every command data
      foreach (DocCommand cmd in oCommands)
      {
        writer.WriteStartElement("CommandNode");
        // Write Doc ID and Command
        writer.WriteAttributeString("DocId", cmd.Document.DID);
        cmd.Serialize(writer);
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    protected override void DeserializeCustomData(XmlTextReader reader)
    {
      // Reads until the closing ChainCommand element. Commands are added to the current chain, and
      // no parameters are restored, so oParams gets a null entry for each of them.
      while (!(reader.Name.Equals("ChainCommand") && reader.NodeType == XmlNodeType.EndElement))
      {
        // handle Node
        if (reader.Name.Equals("CommandNode"))
        {
          string docId = reader.GetAttribute("DocId");
          // Read Command
          CommandReader r = new CommandReader(_document);
          // Moves past the CommandNode start element, so CreateCommand begins at the command's own
          // element.
          reader.Read();
          oCommands.Add(r.CreateCommand(reader));
          oParams.Add(null);

        }

        reader.Read();
      }
    }
  }
}
