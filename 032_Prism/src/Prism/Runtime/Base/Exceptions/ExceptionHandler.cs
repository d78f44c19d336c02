/*
 * Runs a caller-supplied delegate inside a try/catch and records what it threw, so callers test a
 * boolean instead of catching. On failure RunSafe keeps the raw exception and wraps it in a
 * PrismExceptionWrap with this handler's name, recoverable flag and comment. If auto-reporting is
 * on, it reports that wrap at once. The static IsHandlingExceptions switch is shared by all
 * instances and decides whether a failure is swallowed or rethrown.
 */
using System;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using sd = System.Diagnostics;
using sl = System.Linq;
using IO = System.IO;
using st = System.Text;
using co = System.Collections;
using sc = System.Collections.Generic;
using sw = System.Windows;
using sm = System.Windows.Media;
using swd = System.Windows.Documents;
using swi = System.Windows.Ink;
using swc = System.Windows.Controls;
using swin = System.Windows.Input;
using swm = System.Windows.Media;
using swm3 = System.Windows.Media.Media3D;
using swsl = System.Windows.Shapes;

namespace Prism.Runtime.Base.Exceptions
{
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ExceptionHandler
    {
        private String _name;
        private String _autoUserComment;
        private bool _autoReport;
        private bool _recoverable;

        private Exception _lastException;
        private PrismExceptionWrap _lastExceptionWrap;

        private static bool _isHandlingExceptions;
        
        /// <summary>
        /// Handling is on from the first use of the type, so failures are swallowed until some code
        /// sets IsHandlingExceptions to false.
        /// </summary>
        static ExceptionHandler()
        {
            IsHandlingExceptions = true;
        }

        /// <summary>
        /// Recoverable, auto-reporting on.
        /// </summary>
        public ExceptionHandler(string handlerName)
            : this(handlerName, true)
        {
        }

        public ExceptionHandler(
            string handlerName,
            bool recoverableHandling)
            : this(handlerName, recoverableHandling, true)
        {
        }

        /// <summary>
        /// Auto-reporting is forced on here, and the comment is stored after the chained
        /// constructor has run.
        /// </summary>
        public ExceptionHandler(
            string handlerName,
            bool recoverableHandling,
            string autoReportUserComment)
            : this(handlerName, recoverableHandling, true)
        {
            _autoUserComment = autoReportUserComment;
        }

        public ExceptionHandler(
            string handlerName,
            bool recoverableHandling,
            bool autoReport)
        {
            // A null or empty name becomes "UNKNOWN", so the name passed into each wrap is never
            // empty.
            if (string.IsNullOrEmpty(handlerName) == true)
            {
                handlerName = "UNKNOWN";
            }

            _name = handlerName;
            _autoReport = autoReport;
            _recoverable = recoverableHandling;

        }

        public static bool IsHandlingExceptions
        {
            get { return _isHandlingExceptions; }
            set { _isHandlingExceptions = value; }
        }

        public String Name
        {
            get { return _name; }
        }

        public Exception LastException
        {
            get { return _lastException; }
            set { _lastException = null; }
        }

        public PrismExceptionWrap LastExceptionWrap
        {
            get { return _lastExceptionWrap; }
            set { _lastExceptionWrap = null; }
        }

        /// <summary>
        /// True only while the most recent RunSafe call caught an exception, because RunSafe clears
        /// the field on entry.
        /// </summary>
        public bool LastRunFailed
        {
            get { return _lastException != null; }
        }

        ///<summary>The comment to be attached on an automatic report.</summary>
        public String AutoUserComment
        {
            get { return _autoUserComment; }
            set { _autoUserComment = value; }
        }

        /// <summary>
        /// Does nothing until some RunSafe call has caught an exception and built a wrap.
        /// </summary>
        public void Report()
        {
            if (_lastExceptionWrap == null)
            {
                return;
            }

            Prism.Runtime.Base.Online.ErrorReporting.ReportException(_lastExceptionWrap);
        }

        
        /// <summary>
        /// A null worker runs nothing and counts as success.
        /// </summary>
        public bool RunSafe(NullHandler worker)
        {
            _lastException = null;
            try
            {   if (worker != null)
                {   worker();
                }
            }
            catch(Exception exception)
            {   _lastException = exception;
                _lastExceptionWrap = new PrismExceptionWrap(exception,_recoverable,_name);
                _lastExceptionWrap.UserComment = _autoUserComment;
                // The wrap's trace joins the thrown exception's trace with the current trace taken
                // inside RunSafe, so the report also shows the chain of callers that led into
                // RunSafe.
                _lastExceptionWrap.StackTrace = exception.StackTrace +  new System.Diagnostics.StackTrace().ToString();
                
                if (_autoReport)
                {
                    Report();
                }
            }

            // When handling is switched off, the failure is rethrown as a new Exception with the
            // same message and the original as InnerException. Any auto-report has already been
            // sent by this point.
            if (_lastException != null && IsHandlingExceptions == false)
            {
                throw new Exception(_lastException.Message, _lastException);
            }

            return _lastException == null;
        }
    }
}
