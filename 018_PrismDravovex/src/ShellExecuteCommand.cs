/*
 * Starts a shell target given as a non-empty string, or as the inner text of an XmlElement.
 * CanExecute rejects anything else. Execute hands the start to ThreadTools.Run and returns null
 * straight away, without waiting for the process.
 */
using System;
using System.Diagnostics;
using System.Xml;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

namespace Prism.Dravovex
{
   public class ShellExecuteCommand : GenericCommand
   {
      public static readonly ShellExecuteCommand Instance = new ShellExecuteCommand();

      public ShellExecuteCommand() : base(null,null)
      {
         base.ExecuteHandler = new GenericArgReturnCallback<object, object>(ExecutionBody);
         base.CanExecuteHandler = new Predicate<object>(CanExecuteBody);
      }

      private bool CanExecuteBody(object argument)
      {
         return (argument is string && !string.IsNullOrEmpty((string)argument)) ||
                (argument is XmlElement && !string.IsNullOrEmpty(((XmlElement)argument).InnerText));
      }

      private object ExecutionBody(object argument)
      {
         string shellCommand = argument as string;
         // "as string" gives null for an XmlElement, so the element's InnerText replaces it here.
         if (argument is XmlElement)
         {
            shellCommand = (argument as XmlElement).InnerText;
         }
         // UseShellExecute makes the shell resolve the text, so it can name a document or URL as
         // well as a program. The label passed along is the class name followed by the command
         // text.
         ThreadTools.Run("ShellExecuteCommand." + shellCommand, delegate
         {
            Process.Start(new ProcessStartInfo(shellCommand)
            {
               CreateNoWindow = true,
               UseShellExecute = true
            });
         });
         return null;
      }
   }
}
