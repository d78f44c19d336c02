/*
 * Static helpers for queries: they substitute "@Title" marks in query parameters with the current
 * values of sibling selection widgets, decide whether a query is empty, save and load the app's
 * query info store, and triage query errors. Query info for IWidgetV2 widgets lives in the
 * widget's own data, while other widgets keep theirs in the root app's QueryManager.QueryInfos,
 * keyed by widget DID. GetQueryInfo can create and register an entry there, and UpdateQueryInfo
 * copies one to a new DID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Tools.Collections;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using System.Xml;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace LanveRel.IntelliAppServices.Tools
{
	/// <summary>Provides common methods for manipulation with the queries</summary>
	public static class QueryTools
	{
		/// <summary>Scans parameters for @Widget and substitute them with actual pars from selection widget</summary>
		/// <param name="host">Widget</param>
		/// <param name="parameterized">Query parameterized object</param>
		public static void ReplaceDataMarks(IWidget host, IParameterized parameterized)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
			PrismNullArgumentException.VerifyNotNull(parameterized, "parameterized");

			// Scan for binded marks & substitute with actual value
			foreach (Parameter par in parameterized.Parameters)
			{
				IEnumerable<string> keys = from v in par.Value where v is StaticString && v.ToString().StartsWith("@") select v.ToString();
				// ToArray takes the keys up front, so removing them from par.Value below does not
				// change the sequence being enumerated.
				foreach (var key in keys.ToArray())
				{
					// The mark is removed before any lookup, so if no matching widget or no
					// current value is found, the mark is dropped rather than left in the
					// parameter.
					par.Value.RemoveByUniqueId(key);

					// For "@Region" this gives "Region", which is matched case-insensitively
					// against the titles of selection widgets sharing the host's parent; the first
					// match wins.
					string markContent = key.Substring(1);
					ISelectionWidget target = (from w in host.Parent.Children.OfType<ISelectionWidget>() where w.Title.Equals(markContent, StringComparison.OrdinalIgnoreCase) select w).FirstOrDefault();
					if (target == null)
						continue;

					IntelliValue val = target.CurrentValue;
					if (val == null)
						continue;

					par.Value.AppendWithWrappers(val.ValueAsTuple);
				}
			}
		}

		/// <summary>Determines whether the specified query is empty</summary>
		/// <param name="query">Query to test</param>
		/// <returns>True if query is not defined, false otherwise</returns>
		public static bool IsEmpty(IQuery query)
		{
			if (query == null)
				return true;

			// A member slicer counts as empty when its first parameter is unassigned; this test
			// runs before the general slicer validity test.
			if (query is MemberSlicer)
				return !((query as MemberSlicer).Parameters[0].IsAssigned);

			if (query is ISlicer)
				return !((query as ISlicer).IsValid);

			if (query is Prism.Libraries.QuestionComposition.Data.Query)
			{
				Prism.Libraries.QuestionComposition.Data.Query q = (Prism.Libraries.QuestionComposition.Data.Query)query;
				// Only a Query with neither rows nor columns is empty here; any other object that
				// reaches the end counts as defined.
				if (q.Rows.Count == 0 && q.Columns.Count == 0)
					return true;
			}

			return false;
		}

		/// <summary>Saves query info to iapp document</summary>
		public static void SaveQueryInfo(IntelliAppManagerDocument iapp, XmlTextWriter writer)
		{
			PrismNullArgumentException.VerifyNotNull(iapp, "iapp");
			iapp.QueryManager.QueryInfos.Serialize(writer, iapp.GetEnvironment());
		}

		/// <summary>Loads query info to iapp document</summary>
		public static void LoadQueryInfo(IntelliAppManagerDocument iapp, XmlTextReader reader)
		{
			PrismNullArgumentException.VerifyNotNull(iapp, "iapp");
			iapp.QueryManager.QueryInfos.Load(reader);
		}

		/// <summary>Queries the info given the predecessor widget</summary>
		public static QueryInfo GetQueryInfo(IDocument widget, bool createIfNotFound)
		{
			if (widget == null)
				return null;

			if(widget is Data.IWidgetV2)
			{
				// V2 widgets return their own QueryInfo, and createIfNotFound has no effect for
				// them.
				return ((Data.IWidgetV2)widget).Data.QueryInfo;
			}

			IIntelliApp iapp = widget.Root as IIntelliApp;
			if (iapp == null)
				return null;
			// Without createIfNotFound, a missing entry returns null; with it, a new entry is
			// registered through Update so later lookups find it.
			QueryInfo info = iapp.IntelliApp.QueryManager.QueryInfos[widget.DID];
			if(info == null)
			{
				if(createIfNotFound)
				{
					info = new QueryInfo(widget.DID);
					iapp.IntelliApp.QueryManager.QueryInfos.Update(info);
				}
			}

			return info;
		}
		
		/// <summary>Updates the query info in cases when widget is not legacy selection or not cloned</summary>
		public static void UpdateQueryInfo(IWidget old, IWidget curr)
		{
			// Only legacy widgets are handled, because V2 widgets carry their query info with
			// them.
			if (old == null || old is LanveRel.IntelliAppServices.Data.IWidgetV2 || curr == null || curr is LanveRel.IntelliAppServices.Data.IWidgetV2)
				return;
			IIntelliApp iapp = old.Root as IIntelliApp;
			if (iapp == null)
				return;
			QueryInfo info = iapp.IntelliApp.QueryManager.QueryInfos[old.DID];
			if (info == null)
				return;
			// The clone is stored under curr's DID, and the entry for old stays in place.
			iapp.IntelliApp.QueryManager.QueryInfos.Update(info.Clone(curr.DID));
		}

		/// <summary>
		/// Returns true only when the exception was passed to error reporting. Errors already given
		/// a type other than Unknown, or missing an exception, return false.
		/// </summary>
		internal static bool ReportError(QueryError qerror, IQuery query, string handlerName)
		{
			if(query == null || qerror == null || qerror.Exception == null)
				return false;

			if(qerror.Type != QueryErrorType.Unknown)
				return false;

			if (string.IsNullOrEmpty(handlerName))
				handlerName = "Query";			

			// Connection and timeout message prefixes, or a NetworkException, mark the error as a
			// network failure.
			bool appendQuery = 
				qerror.Exception.Message.StartsWith("ExecuteReader requires an open and available Connection") ||
				qerror.Exception.Message.StartsWith("A transport-level error has occurred when sending the request to the server") ||
				qerror.Exception.Message.StartsWith("An error has occurred while establishing a connection to the server.") ||
				qerror.Exception.Message.StartsWith("Timeout expired.") ||
				qerror.Exception.Message.StartsWith("Can't connect to MySQL server") ||
				qerror.Exception is NetworkException;

			if (appendQuery)
			{
				// Network failures are reclassified rather than reported, so a later call with the
				// same error returns false at the type check.
				qerror.Type = QueryErrorType.Network;
				return false;
			}
			else
			{
				// Other unknown errors are reported under the handler name, default "Query", with
				// a descriptive XML of the query object attached.
				ErrorReporting.ReportException(new PrismExceptionWrap(qerror.Exception, true, handlerName)
				{
					AdditionalInfo = IAssignableSeeker<IAssignable>.CreateDescriptiveXml(query.GetQueryObject())
				});
				return true;
			}
		}
	}
}
