/*
 * Compiles C# script snippets into in-memory assemblies and runs them, caching one IScript per
 * script text. Compile strips comments, inserts the text into an embedded template at the
 * placeholder, and compiles the result against Prism.Runtime.Base.dll. It then creates the
 * template's Script class. Run reuses a cached instance when one exists and calls Compile
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Prism.Runtime.Base.Scripting
{
    public class ScriptCompiler
    {
        private const string ScriptPlaceholder = "{SCRIPT}";
        /// <summary>
        /// Loaded from the embedded resource on the first Compile and then shared by every
        /// instance.
        /// </summary>
        private static string _scriptTemplate;
        private const string ScriptClassName = "Script";
        private Dictionary<string, IScript> _scripts;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Run(string scriptText, object arguments)
        {
            IScript script;
            // The cache key is the exact text passed in, before trimming. Compile stores the
            // script under that same untrimmed text, so a second Run with identical text skips
            // compilation.
            if (!_scripts.TryGetValue(scriptText, out script))
                script = Compile(scriptText);

            return script.Run(arguments);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IScript Compile(string scriptText)
        {
            var compilerParameters = new CompilerParameters();
            compilerParameters.GenerateExecutable = false;
            compilerParameters.GenerateInMemory = true;
            compilerParameters.IncludeDebugInformation = false;
            compilerParameters.MainClass = ScriptClassName;
            compilerParameters.TempFiles.KeepFiles = true;
            compilerParameters.ReferencedAssemblies.Add("Prism.Runtime.Base.dll");
            var codeProvider = CodeDomProvider.CreateProvider("cs");
            if (_scriptTemplate == null)
            {
                using (var stream = typeof(ScriptCompiler).Assembly.GetManifestResourceStream("Prism.Runtime.Base.Scripting.Script.template"))
                using (var reader = new StreamReader(stream))
                {
                    _scriptTemplate = reader.ReadToEnd();
                }
            }
            var realItem = scriptText;
            scriptText = scriptText.Trim();

            var comments = new Regex("(//.*)|(/\\*.*\\*/)");
            foreach (Match match in comments.Matches(scriptText))
            {
                scriptText = scriptText.Replace(match.Value, "");
            }
            scriptText = _scriptTemplate.Replace(ScriptPlaceholder, scriptText);
            // Deal with error messages 
            var results = codeProvider.CompileAssemblyFromSource(compilerParameters, new[] { scriptText });
            // Any compiler error stops here with an ArgumentException, and nothing is cached.
            if (results.Errors.HasErrors)
            {
                throw new ArgumentException(string.Format("Invalid Script, {0}",
                                                           results.Errors.OfType<CompilerError>().Select(err => err.ErrorText).ToArray()));
            }
            // Looks up a type named Script with no namespace in the compiled assembly. The
            // template must declare that type there, and it must implement IScript.
            var script = (IScript)results.CompiledAssembly.CreateInstance(ScriptClassName);
            _scripts[realItem] = script;
            return script;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScriptCompiler()
        {
            _scripts = new Dictionary<string, IScript>();
        }
    }
}
