	/*
	 * Prints a gray marker and the node name plus "..." left-aligned in 16 characters, runs the
	 * action, then prints a green "done."; if the action throws, "done." never appears.
	 */
	using System;
	
	namespace Prism.Shell
	{
	    public static class EnvironmentExtensionMethods
	    {
	        public static void RunCode(this IShellEnvironment e , string nodeName , Action a)
	        {
	            e.Out.ForegroundColor = ConsoleColor.DarkGray;
	            e.Out.Write(" ■ ");
	            e.Out.ResetColor();
	            e.Out.Write("{0,-16} ", nodeName + "...");
	            a();
	            e.Out.ForegroundColor = ConsoleColor.Green;
	            e.Out.WriteLine("done.");
	            e.Out.ResetColor();
	        }
	
	    }
	}
