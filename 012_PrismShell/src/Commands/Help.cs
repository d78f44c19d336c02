/*
 * Prints help text to the shell environment's output, choosing what to show from where the help
 * command sits in the command tree. Execute sends a top-level help to ExecuteMain and a nested
 * help to its parent through ExecuteCommand. ExecuteMain lists the non-help children of every
 * command, or the command itself when it has none. ExecuteCommand lists the parent's children, or,
 * when it has none, its help text and parameters. PrintCommand writes one aligned line per command
 * and builds the full path by walking the Parent links.
 */
using System;
using System.Linq;
using System.Text;
using Prism.Shell.Execution;
using Prism.Runtime.Base.Tools;

namespace Prism.Shell.Commands
{
    /// <summary>
    /// Prints help for the available commands.
    /// </summary>
    public class Help : IMethodBody
    {
        private void ExecuteCommand(Command c)
        {
            c.Environment.Out.Write("Help for '");
            c.Environment.Out.ForegroundColor = ConsoleColor.White;
            c.Environment.Out.Write(c.Name);
            c.Environment.Out.ResetColor();
            c.Environment.Out.WriteLine("' command.");
            c.Environment.Out.WriteLine();

            // Help children are left out so the listing does not show the help command itself.
            Command[] arr =
                c.Children.Where(nc => !nc.IsHelp()).Sort("Name").ToArray();

            // A command without sub-commands is a leaf, so its own help text and parameters are
            // shown instead of a list.
            if (arr.Length > 0)
            {
                foreach (Command nc in arr)
                    PrintCommand(nc);
            }
            else
            {
                c.Environment.Out.WriteLine(c.Help);
                c.Environment.Out.WriteLine();
                c.Environment.Out.WriteLine("Command Parameters:");
                c.Environment.Out.WriteLine();

                foreach (var p in c.Parameters)
                {
                    c.Environment.Out.ForegroundColor = ConsoleColor.White;
                    c.Environment.Out.WriteLine(p.Name);
                    c.Environment.Out.ForegroundColor = ConsoleColor.Gray;
                    c.Environment.Out.WriteLine(p.Description);
                    c.Environment.Out.WriteLine();
                }
            }
            c.Environment.Out.WriteLine();
            c.Environment.Out.ResetColor();
        }

        private void ExecuteMain(IShellEnvironment env)
        {
            env.Out.WriteLine("Available commands:");
            env.Out.WriteLine();

            foreach (Command c in env.Commands)
            {
                var commands = c.Children.Where(nc => !nc.IsHelp()).Sort("Name").ToArray();
                if (commands.Length > 0)
                {
                    foreach (Command nc in commands)
                        PrintCommand(nc);
                }
                else
                {
                    PrintCommand(c);
                }
            }

            env.Out.ResetColor();
            env.Out.WriteLine();
        }

        void PrintCommand(Command c)
        {
            if (c.IsHelp())
                return;

            string n = c.Name;
            if (c.Parent != null)
            {
                var x = c;
                StringBuilder sb = new StringBuilder();

                // Walks up to the root, putting each name and a space in front. For child "list"
                // of "db", the text becomes "list " and then "db list ", keeping a trailing space.
                while (x != null)
                {
                    sb.Insert(0, ' ');
                    sb.Insert(0, x.Name);
                    x = x.Parent;
                }

                n = sb.ToString();
            }
            c.Environment.Out.ForegroundColor = ConsoleColor.White;
            // The name is left-aligned in 16 columns so the descriptions line up. A longer name
            // pushes the separator to the right.
            c.Environment.Out.Write("  {0,-16}", n);
            c.Environment.Out.ForegroundColor = ConsoleColor.DarkGray;
            c.Environment.Out.Write(" : ");
            c.Environment.Out.ForegroundColor = ConsoleColor.Gray;
            c.Environment.Out.WriteLine(c.Description);
        }

        public ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args)
        {
            // A help with no parent is the top-level command. Otherwise the parent is the command
            // whose help was asked for.
            if (m.Command.Parent == null)
                ExecuteMain(m.Command.Environment);
            else
                ExecuteCommand(m.Command.Parent);

            return ExecutionResult.CreateValid();
        }
    }
}
