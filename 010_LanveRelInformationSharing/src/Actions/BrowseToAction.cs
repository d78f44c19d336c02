/*
 * Builds a web or file address from a configured structure string and the captions of members
 * selected in chosen widgets, then opens it through OnlineServices.BrowseTo. ExecutionBody joins
 * the captions of each selection collection into one string, in order, and substitutes those
 * strings into the structure's {0}, {1} placeholders with string.Format. When the structure is
 * empty and exactly one joined string exists, that string becomes the address itself. Beyond the
 * base clearing, ClearAfterPaste resets only the widget parameter.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;

using Prism.Runtime.Common;
using Prism.Runtime.Base.Online;

using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;

using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Data;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Actions
{
    /// <summary>
    /// A databound action for browsing to a URL built from widget selection
    /// </summary>
    [DeclareParameter(_ParameterName_URL, "URL Structure", "Set a URL structure. use '{0}' as placeholder for the input parameter.", IntelliValueType.String, false, false)]
    [DeclareParameter(_ParameterName_PARAM, "Input Parameter Widget", "Select a widget to get the input parameter from.", IntelliValueType.Member, false, true)]
    [DeclareParameter(_ParameterName_SEPERATOR, "Multi-selection Separator", "Define the seperator between multiple values.", IntelliValueType.String, false, false)]
    [ImageFromResource("Prism.Runtime.Common.Resources", "Prism.Runtime.Common.Resources.Images.Actions.browse_to.png")]
    [Caption("Browse To")]
    public class BrowseToAction : DataboundActionBase
    {
        #region Constants

        /// <summary>
        /// Name of URL parameter
        /// </summary>
        public const string _ParameterName_URL = "Destination URL";

        /// <summary>
        /// Name of PARAM parameter
        /// </summary>
        public const string _ParameterName_PARAM = "Destination PARAM";

        /// <summary>
        /// Name of Seperator parameter
        /// </summary>
        public const string _ParameterName_SEPERATOR = "Param Seperator";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseToAction"/> class.
        /// </summary>
        /// <param name="env">The environment within which this object will operate.</param>
        /// <inheritdoc/>
        public BrowseToAction(Environment env)
            : base(env)
        {
        }

        #endregion

        #region ActionBase methods

        /// <summary>
        /// Clears parameter values after pasting
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ClearAfterPaste()"/>
        public override void ClearAfterPaste()
        {
            base.ClearAfterPaste();
            if (Parameters.Contains(_ParameterName_PARAM))
                Parameters[_ParameterName_PARAM].Clear(true);
        }

        /// <summary>
        /// Builds the URL from the defined structure and selection and browses to it
        /// </summary>
        /// <inheritdoc/>
        /// <seealso cref="ActionBase.ExecutionBody(IntelliAppServices.Actions.ActionArgs)"/>
        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // Reads the raw configured value rather than a resolved one; no value at all is
            // reported as an error.
            var val = Parameters[_ParameterName_URL].Values.FirstOrDefault();
            if (val == null)
                return ActionResult.CreateError(this, "no url value");

            // Trimming lets a whitespace-only structure count as empty in the fallback check
            // below.
            var url = val.ValueAsString.Trim();

            var paremeters = new List<string>();
            if (Parameters.Contains(_ParameterName_PARAM) && !Parameters[_ParameterName_PARAM].IsEmpty)
            {
                // Joins captions with a single space unless a separator value is set.
                string seperator = " ";
                if (Parameters.Contains(_ParameterName_SEPERATOR) && !Parameters[_ParameterName_SEPERATOR].IsEmpty)
                    seperator = Parameters[_ParameterName_SEPERATOR].ResolvedValues.FirstOrDefault() as string;

                // Each set collection yields one list entry, and its position in the list is its
                // placeholder index, e.g. captions A and B with separator "," become "A,B" for
                // {0}.
                foreach (var setCollection in Parameters[_ParameterName_PARAM].ResolvedValues.OfType<SetCollection>())
                {
                    var sb = new StringBuilder();
                    // Only group sets contribute members; any other set in the collection is
                    // skipped.
                    var sets = setCollection.OfType<Set>().Where(s => s.IsGroup).SelectMany(s => s.Members.Members.OfType<IMember>());
                    foreach (var m in sets.OfType<IMember>())
                    {
                        if (sb.Length > 0)
                            sb.Append(seperator);
                        sb.Append(m.Caption);
                    }
                    // Empty joins are not added, so a later collection moves down to the lower
                    // placeholder index.
                    if (sb.Length > 0)
                        paremeters.Add(sb.ToString());
                }
            }
            // Example: an empty structure with one joined string "host/page" makes that string the
            // address, and the list is emptied so Format receives no arguments.
            if (url.Length == 0 && paremeters.Count == 1 && paremeters[0].Length > 0)
            {
                url = paremeters[0];
                paremeters = new List<string>();
            }
            if (string.IsNullOrEmpty(url))
                return ActionResult.CreateError(this, "empty url");

            if (!url.Contains(":") && !url.StartsWith(@"\") && !url.StartsWith("/") && !url.StartsWith("file://") && !Path.IsPathRooted(url))
                url = "http://" + url;

            try
            {
                // Literal braces in the structure must be doubled, and a placeholder index beyond
                // the list, such as {1} with one entry, throws; the exception message becomes the
                // error result.
                url = string.Format(url, paremeters.ToArray());
            }
            catch (Exception e)
            {
                return ActionResult.CreateError(this, e.Message);
            }
            OnlineServices.BrowseTo(url);

            return new ActionResult(this, true);
        }

        #endregion
    }
}
