using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;

namespace Prism.Service.Actions
{
    [DeclareParameter(BrowseToAction.ParameterName_NEWTAB, null, null, IntelliValueType.Bool, false, false)]
    [DeclareParameter(BrowseToAction.ParameterName_PARAM, null, null, IntelliValueType.AssignableList, false, true)]
    [DeclareParameter(BrowseToAction.ParameterName_URL, null, null, IntelliValueType.String, false, false)]
    [DeclareParameter(BrowseToAction.ParameterName_SEPERATOR, null, null, IntelliValueType.String, false, false)]
    [DeclareParameter(BrowseToAction.ParameterName_NEWWINDOW, null, null, IntelliValueType.Bool, false, false)]
    public class BrowseToAction : DataboundActionBase
    {
        /// <summary>
        /// These keys are shared by the DeclareParameter attributes above and the lookups in
        /// ExecutionBody, so changing one changes the parameter name the action expects.
        /// </summary>
        public const string ParameterName_URL = "target";
        public const string ParameterName_PARAM = "param";
        public const string ParameterName_SEPERATOR = "sep";
        public const string ParameterName_NEWTAB = "newtab";
        public const string ParameterName_NEWWINDOW = "newwindow";

        public BrowseToAction(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
        }

        protected override ActionResult ExecutionBody(ActionArgs args)
        {
            // Only the first value of the target parameter is used. A missing value ends the
            // action with an error before any captions are built.
            var uvalue = Parameters[ParameterName_URL].Values.FirstOrDefault();
            if (uvalue == null)
                return ActionResult.CreateError(this, "no url value");

            // Trimming makes a whitespace-only target count as empty, so the single-caption
            // fallback below can supply the URL.
            string url = uvalue.ValueAsString.Trim();

            List<string> plist = new List<string>();
            if (Parameters.Contains(ParameterName_PARAM) && !Parameters[ParameterName_PARAM].IsEmpty)
            {
                // Default separator is one space, so captions "A" and "B" become "A B".
                string sep = " ";
                if (Parameters.Contains(ParameterName_SEPERATOR) && !Parameters[ParameterName_SEPERATOR].IsEmpty)
                {
                    // The separator is the first resolved value. If that value is not a string,
                    // the cast yields null, and appending a null string adds nothing, so the
                    // captions run together.
                    sep = ((IEnumerable<object>)Parameters[ParameterName_SEPERATOR].ResolvedValues).FirstOrDefault() as string;
                }
                // Each SetCollection adds at most one entry to plist, in order: the first becomes
                // {0}, the next {1}, and so on. Resolved values that are not SetCollections are
                // ignored.
                foreach (SetCollection sc in Parameters[ParameterName_PARAM].ResolvedValues.OfType<SetCollection>())
                {
                    var sb = new StringBuilder();
                    // Only group sets contribute, and only those member expressions that are
                    // IMember. The separator goes between captions, never before the first.
                    foreach (IMember imember in sc.OfType<Set>().Where(s => s.IsGroup).SelectMany<Set, Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression>(s => s.Members.Members).OfType<IMember>())
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(sep);
                        }
                        sb.Append(imember.Caption);
                    }
                    // A collection that yields no caption text adds no entry, so every later
                    // collection moves down one placeholder index.
                    if (sb.Length > 0)
                    {
                        plist.Add(sb.ToString());
                    }
                }
            }
            // Example: an empty target with one joined caption "a b" makes url "a b". The list is
            // then emptied so the caption is not substituted into itself.
            if (url.Length == 0 && plist.Count == 1 && plist[0].Length > 0)
            {
                url = plist[0];
                plist = new List<string>();
            }

            if (string.IsNullOrEmpty(url))
                return ActionResult.CreateError(this, "empty url");

            if (!url.Contains(":") && !url.StartsWith("/"))
                url = "http://" + url;

            try
            {
                url = String.Format(url, plist.ToArray());
            }
            catch (Exception error)
            {
                return ActionResult.CreateError(this, error.Message);
            }

            // The keys "href", "openNewTab" and "openNewWindow" are the names the client receives
            // in the dynamic result.
            System.Dynamic.obj o = new System.Dynamic.obj();
            o["href"] = url;
            o["openNewTab"] = TryGetParameterValue(ParameterName_NEWTAB, true);
            o["openNewWindow"] = TryGetParameterValue(ParameterName_NEWWINDOW, false);

            return new ActionResult(this, new IntelliValue(Env, IntelliValueType.Dynamic, o), true);
        }
    }

}
