/*
 * Keeps a registry of assemblies keyed by their lower-cased simple name, plus a reverse map back
 * to each name in its original case. Register adds entries under a lock and quietly skips names
 * already present. TryGet checks the registry, then the assemblies already loaded in the current
 * AppDomain, then tries Assembly.Load, and registers whatever it finds. Get wraps TryGet,
 * reporting and throwing when nothing turns up. GetShortName registers an assembly on demand so it
 * can return its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

namespace Prism.Runtime.Base
{
    public static class Assemblies
    {
        #region PROPERTIES

        private static Object syncroot = new Object();
        /// <summary>
        /// Kept in registration order; GetEnumerable hands out this list itself, so callers see
        /// later registrations.
        /// </summary>
        private static List<Assembly> _registeredAssemblies = new List<Assembly>();
        /// <summary>
        /// Keys are lower-cased, so lookups ignore case: "Prism.Runtime" and "prism.runtime" reach
        /// the same entry.
        /// </summary>
        private static Dictionary<String, Assembly> _registeredAssemblyMap = new Dictionary<String, Assembly>();
        private static Dictionary<Assembly, String> _reversedMap = new Dictionary<Assembly, String>();

        #endregion PROPERTIES

        #region METHODS


        /// <summary>
        /// Register fills the reverse map on a miss. If a different assembly with the same
        /// lower-cased name was registered first, this one is skipped, and the fallback returns its
        /// own simple name.
        /// </summary>
        public static String GetShortName(this Assembly a)
        {
            String rtn;
            if (!_reversedMap.TryGetValue(a, out rtn))
            {
                Register(a);
                if (!_reversedMap.TryGetValue(a, out rtn))
                    rtn = a.GetName().Name;
            }
            return rtn;
        }


        public static IEnumerable<Assembly> GetEnumerable()
        {
            return _registeredAssemblies;
        }

        public static void Register(Assembly assembly)
        {
            PrismNullArgumentException.VerifyNotNull(assembly, "assembly");
            lock(syncroot)
            {
                var name = assembly.GetName().Name;
                var nameKey = name.ToLower();
                // The first assembly registered under a name wins. Later ones with that name are
                // ignored without error.
                if (_registeredAssemblyMap.ContainsKey(nameKey))
                    return;

                _registeredAssemblies.Add(assembly);
                _registeredAssemblyMap.Add(nameKey, assembly);
                _reversedMap[assembly] = name;
            }
        }

        public static Boolean TryGet(String assemblyName, out Assembly assembly)
        {
            PrismNullArgumentException.VerifyNotNull(assemblyName, "assemblyName");
            // Queries are lowered the same way as keys in Register. A hit returns true at the
            // final line.
            if (!_registeredAssemblyMap.TryGetValue(assemblyName.ToLower(), out assembly))
            {
                //Not sure how to get it in a simple way, loop and try and find it ourselves.
                var assem = AppDomain.CurrentDomain.GetAssemblies();
                // Case-insensitive match on the simple name among assemblies already loaded.
                assembly = assem.FirstOrDefault(a => a.GetName().Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase));

                if (assembly != null)
                {
                    //we found it register it with us
                    Register(assembly);
                    return true;
                }

                //we didn't find it, this is really a bad scenario.
                //Try a full load of the Assembly
                try
                {
                    // Load failures are swallowed. Assembly then stays null from the search above,
                    // so the method returns false.
                    AssemblyName name = new AssemblyName(assemblyName);
                    assembly = Assembly.Load(name);

                    if (assembly != null)
                    {
                        //we found it, register it with us
                        Register(assembly);
                        return true;
                    }
                }
                catch
                {
                    //swallow the error, * actual * the assembly may not be loaded.
                }
            }
            return assembly != null;
        }

        public static Assembly Get(String assemblyName)
        {
            PrismNullArgumentException.VerifyNotNull(assemblyName, "assemblyName");
            
            Assembly assembly = null;
            Assemblies.TryGet(assemblyName, out assembly);
            
            if (assembly == null)
            {
                // Lists every registered key on its own line, followed by the searched name, as
                // detail for the error report.
                StringBuilder sb = new StringBuilder();
                foreach (var item in _registeredAssemblyMap)
                {
                    sb.Append(item.Key);
                    sb.Append(Environment.NewLine);
                }

                sb.Append("when searching for ");
                sb.Append(assemblyName);
                
                ErrorReporting.ReportException(new PrismExceptionWrap
                (
                    "Assemblies.Get",
                    "Assemblies",
                    "Get",
                    "KeyNotFoundException",
                    "Assembly not registered with AppInstance",
                    new System.Diagnostics.StackTrace().ToString(),
                    sb.ToString(),
                    true,
                    null
                ));


            // Thrown only after the report has been sent.
            throw Exceptions.KeyNotFoundException.Generate(assemblyName);

            
            }

            return assembly;
        }
        
        #endregion METHODS
    }
}
