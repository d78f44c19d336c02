/*
 * ActionFacory is a static, process-wide registry of action manifests, keyed by the action type's
 * ToString. RegisterAction fills it, and ActionBase.Execute asks it on every run whether a
 * manifest supplies an execution body that replaces the action's own.
 */
using Prism.Runtime.Base.Exceptions;
using System;
using System.Collections.Generic;

namespace LanveRel.IntelliAppServices.Actions
{
    public static class ActionFacory
    {
        /// <summary>
        /// Keyed by the full type name, the same string ActionBase stores as Key.
        /// </summary>
        static Dictionary<string, ActionManifest> _manifestsMap;
        static List<ActionManifest> _manifestsList;
        static ActionFacory()
        {
            _manifestsList = new List<ActionManifest>();
            _manifestsMap = new Dictionary<string, ActionManifest>();
        }
        /// <summary>
        /// The duplicate check runs before either collection is touched, so a rejected registration
        /// leaves the registry unchanged.
        /// </summary>
        public static void RegisterAction(ActionManifest action)
        {
            PrismNullArgumentException.VerifyNotNull(action, nameof(action));
            if (_manifestsMap.ContainsKey(action.Type.ToString()))
            {
                throw KeyAlreadyExistsException.Generate(action.Type.ToString());
            }
            _manifestsList.Add(action);
            _manifestsMap.Add(action.Type.ToString(), action);
        }


        /// <summary>
        /// Returns null for an unregistered type name instead of throwing.
        /// </summary>
        public static ActionManifest GetManifest(string type)
        {
            ActionManifest result = null;
            _manifestsMap.TryGetValue(type, out result);
            return result;

            
        }

        public static ActionManifest GetManifest(Type type)
        {
            return GetManifest(type.ToString());
        }

        /// <summary>
        /// Null both when the type has no manifest and when its manifest carries no overriding
        /// body; Execute then uses the subclass's ExecutionBody.
        /// </summary>
        public static ActionExecutionBody GetOverriddenExecutionBody(string type)
        {
            var manifest = GetManifest(type);
            if (manifest == null)
                return null;
            return manifest.OverriddenExecutionBody;
        }
        public static ActionExecutionBody GetOverriddenExecutionBody(Type type)
        {
            return GetOverriddenExecutionBody(type.ToString());
        }

        /// <summary>
        /// Lists every registered manifest.
        /// </summary>
        public static IEnumerable<ActionManifest> GetAllManifests()
        {
            return _manifestsMap.Values;
        }
    }
}
