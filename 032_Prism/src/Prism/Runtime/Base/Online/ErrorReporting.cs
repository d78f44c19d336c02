/*
 * Static reporting entry points. QueryReport and the Assert overloads wrap their details in a
 * PrismExceptionWrap and pass it to ReportException. ReportException logs unless a debugger is
 * attached, and shows the dialog only in debug builds with no debugger. Assert reports only when
 * IsDebug is false, so a failed assertion never opens the dialog.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Windows.Forms;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

#endregion

namespace Prism.Runtime.Base.Online
{
    public class ErrorReporting
    {
        /// <summary>
        /// In debug builds the XML is only shown in a message box, with no logging. Otherwise
        /// widgetType becomes the class, providerType the method, "N/A" fills message and stack,
        /// and queryXml lands in UserComment.
        /// </summary>
        public static void QueryReport(string queryXml, string widgetType, string providerType)
        {
            if (CommonConstants.IsDebug)
            {
                MessageBox.Show(queryXml,
                                "Query Info for " + widgetType + " / " + providerType);
                return;
            }
            ReportException(new PrismExceptionWrap("Query.Report", widgetType, providerType, "N/A", "N/A", queryXml));
        }

        public static bool Assert(bool condition, string classname, string methodname, string msg)
        {
            return Assert(condition, classname, methodname, msg, null);
        }

        public static bool Assert(bool condition, string classname, string methodname, string msg, string additionalinfo)
        {
            return Assert(condition, "ASSERT", classname, methodname, msg, additionalinfo);
        }

        /// <summary>
        /// Returns the condition unchanged. On failure, the report carries the stack at this call.
        /// </summary>
        public static bool Assert(bool condition, string handlername, string classname, string methodname, string msg, string additionalinfo)
        {
            if (!condition)
            {
                if (!CommonConstants.IsDebug)
                {
                    ReportException(new PrismExceptionWrap(handlername, classname, methodname, msg, new StackTrace().ToString(), additionalinfo));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// When details is null, this returns true even if the condition is false.
        /// </summary>
        public static bool Assert(bool condition, PrismExceptionWrap details)
        {
            if (!condition && details != null)
            {
                if (!CommonConstants.IsDebug)
                {
                    ReportException(details);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// e must not be null.
        /// </summary>
        public static void ReportException(PrismExceptionWrap e)
        {
            if (!Debugger.IsAttached)
            {
                Prism.Runtime.Base.Tools.Logger.Instance.AppendException(e.Exception, e.ExceptionHandler);
            }

            if (CommonConstants.IsDebug && !Debugger.IsAttached)
            {
                InternalExceptionForm.ShowForm(e);
            }
        }
    }
}
