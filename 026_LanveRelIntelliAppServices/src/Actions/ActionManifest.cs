/*
 * ActionManifest describes an action type for registration: its display metadata and, optionally,
 * an execution body that replaces the action's own. The static RegisterManifest helpers forward to
 * ActionFacory, which rejects a second manifest for the same type.
 */
using System;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Actions
{
    public class ActionManifest: IApplicationManifestItem
    {


        public ActionManifest(Type type) 
            : this(type, null, null, null, null)
        {

        }
        /// <summary>
        /// Only the type and the body are set; title, description, group and icon stay null.
        /// </summary>
        public ActionManifest(Type type, ActionExecutionBody customExecutionBody)
            :this (type, null, null, null, null)
        {
            OverriddenExecutionBody = customExecutionBody;
        }
        /// <summary>
        /// Overridden Constructor. For Internal usage.
        /// </summary>
        public ActionManifest(Type type, string title, string description, string group, Uri iconUri)
        {
            Type = type;
            Title = title;
            Description = description;
            Group = group;
            IconUri = iconUri;
        }
        public ActionExecutionBody OverriddenExecutionBody { get; set; }


        #region IApplicationManifestItem
        /// <summary>
        /// Always true, so no action manifest is filtered out by licence.
        /// </summary>
        public bool IsSuportedByLicense
        {
            get
            {
                return true;
            }
        }
        public string Description { get; set; }
        public string Title { get; set; }
        public string Group { get; set; }
        public Type Type { get; set; }
        public bool IsInternal { get; set; }
        public Uri IconUri { get; set; }
        public Uri ImageUri { get; set; }

        public string HelpUrl { get; set; }
        public string HelpVideoUrl { get; set; }

        #endregion
        /// <summary>
        /// A null manifest is ignored silently, while a duplicate type still throws from
        /// ActionFacory.
        /// </summary>
        public static void RegisterManifest(ActionManifest manifest)
        {
            if (manifest == null)
                return;
            ActionFacory.RegisterAction(manifest);
        }
        /// <summary>
        /// Registers only when both the type and the body are given; if either is null, nothing
        /// happens.
        /// </summary>
        public static void RegisterManifest(Type actionType, ActionExecutionBody overridenBodsy)
        {
            if (actionType == null)
                return;
            if (overridenBodsy == null)
                return;
            ActionFacory.RegisterAction(new ActionManifest(actionType, overridenBodsy));
        }
    }
}
