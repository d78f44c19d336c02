	/*
	 * Starts the shell: it prepares application statics and logging, registers providers, builds
	 * the environment, prints a banner, loads the built-in commands and hands the command-line
	 * arguments to alphaRootRunner. The environment is kept in the static Environment property for
	 * the rest of the program. An exception from any of these steps is printed in red with its
	 * type and origin, and the logger is ended in every case.
	 */
	using System;
	using LanveRel.InformationSourceManager;
	using Prism.Runtime.Base;
	using Prism.Runtime.Base.Tools;
	using Prism.Runtime.Common.Resources.Branding;
	using Prism.Shell.Resources;
	
	namespace Prism.Shell
	{
	    public class ShellApplication
	    {
	        public static IShellEnvironment Environment { get; private set; }
	
	        private static void DisplayIntro(IShellEnvironment env)
	        {
	            env.Out.WriteLine();
	            // Every banner line comes out msg.Length + 12 characters wide: the top is "=="
	            // plus msg.Length + 10 dashes, the middle is "=--   " + msg + "   --=", and the
	            // bottom is the dashes plus "=="; a 20-character message gives 32-character lines.
	            var msg = string.Format("{0:29}" , string.Format(Resources.Main.WelcomeMessage_brand , Brand.Brand_fenbeno, Brand.Brand_shell , CommonConstants.Version));
	            env.Out.ForegroundColor = ConsoleColor.White;
	            env.Out.Write("=");
	            env.Out.ForegroundColor = ConsoleColor.Cyan;
	            env.Out.Write("=");
	            env.Out.ForegroundColor = ConsoleColor.DarkCyan;
	            for (int i = 0; i < msg.Length + 10; i++)
	            {
	                env.Out.Write("-");
	            }
	            env.Out.WriteLine();
	            env.Out.ForegroundColor = ConsoleColor.Cyan;
	            env.Out.Write("=");
	            env.Out.ForegroundColor = ConsoleColor.DarkCyan;
	            env.Out.Write("--   ");
	            env.Out.ForegroundColor = ConsoleColor.White;
	            env.Out.Write(msg);
	            env.Out.ForegroundColor = ConsoleColor.DarkCyan;
	            env.Out.Write("   --");
	            env.Out.ForegroundColor = ConsoleColor.Cyan;
	            env.Out.WriteLine("=");
	            env.Out.ForegroundColor = ConsoleColor.DarkCyan;
	            for (int i = 0; i < msg.Length + 10; i++)
	            {
	                env.Out.Write("-");
	            }
	            env.Out.ForegroundColor = ConsoleColor.Cyan;
	            env.Out.Write("=");
	            env.Out.ForegroundColor = ConsoleColor.White;
	            env.Out.WriteLine("=");
	            env.Out.WriteLine();
	            env.Out.ResetColor();
	        }
	
	        [STAThread]
	        static void Main(string[] args)
	        {
	            try
	            {
	                try
	                {
	                    AppStatics.Setup(AppType.Shell);
	
	                    Logger.Enabled = true;
	                    Logger.Instance.Begin();
	
	                    // registers all the provider in the application
	                    ProvidersService.RegisterProviders();
	
	                    // creates the environment instance
	                    Environment = new alphaEnvironment();
	                    
	                    // display entry information
	                    ShellApplication.DisplayIntro(Environment);
	
	                    // initialize the built-in commands - since they are not registered prior, explicite calling of this method is required
	                    Environment.InitAttachedCommands();
	                    // InitAttachedCommands has to run before this, because the environment's
	                    // command list starts empty and only that call fills it.
	                    new alphaRootRunner(Environment, args).Run();
	                }
	                catch (Exception ex)
	                {
	                    // If the failure came before the environment was created, there is no
	                    // output channel, so nothing is printed; the finally block still ends the
	                    // logger.
	                    if (Environment != null)
	                    {
	                        Environment.Out.ForegroundColor = ConsoleColor.Red;
	                        Environment.Out.WriteLine(Resources.Main.ErrorMessage);
	                        Environment.Out.ForegroundColor = ConsoleColor.DarkRed;
	                        Environment.Out.WriteLine(string.Format(Resources.Main.ExceptionDetails, ex.Message, ex.GetType().Name,
	                                                                 ex.TargetSite.DeclaringType.Name,
	                                                                 ex.TargetSite.Name));
	                        Environment.Out.ResetColor();
	                        Environment.Out.SetError(ex.Message);
	                    }
	                }
	            }
	            finally
	            {
	                // The nested try places this finally outside the catch, so the log is ended
	                // even if reporting the error throws.
	                Logger.Instance.End();
	            }
	        }
	    }
	}
