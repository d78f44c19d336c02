/*
 * Holds a snapshot of one error for logging and display: strings for handler, class, method, type,
 * message, inner message and stack, plus a UTC time, a recovered flag and an Exception. Both short
 * constructors chain into the nine-argument one. Most string setters turn null into "UNKNOWN", or
 * into empty for the comment, inner message and additional info, so readers get non-null text once
 * a value is set. ToString flattens the record into text of at most 4000 characters.
 * CreateAndAppendStackTrace builds a wrap from a live exception and joins its stack with the
 * caller's current stack.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

#endregion

namespace Prism.Runtime.Base.Exceptions
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public partial class PrismExceptionWrap
    {
        /// <summary>
        /// msg becomes the exception message and additionalinfo goes into UserComment, not
        /// AdditionalInfo. The type is the fixed marker, recovered is true, and ex is null, so an
        /// Exception is built from msg.
        /// </summary>
        public PrismExceptionWrap(string handler, string classname, string method, string msg, string stacktrace, string additionalinfo)
            : this(handler, classname, method, "ASSERSION", msg, stacktrace, additionalinfo, true, null)
        {
        }

        /// <summary>
        /// Handler, type and message are null here. Handler and type read back as "UNKNOWN", and
        /// the message also reads "UNKNOWN" after the null check in its setter.
        /// </summary>
        public PrismExceptionWrap(string classname, string method, string stacktrace, string usercomment)
            : this(null, classname, method, null, null, stacktrace, usercomment, true, null)
        {
        }

        public PrismExceptionWrap(string handler, string classname, string method, string extype, string exmsg, string stacktrace, string usercomment, bool recovered, Exception ex)
        {
            _innermessage = string.Empty;
            _additionalInfo = string.Empty;
            // Null or empty stacks become "UNKNOWN". The value is stored straight into
            // _stacktrace, so the StackTrace setter's prefix stripping does not run for stacks
            // passed to a constructor.
            if (string.IsNullOrEmpty(stacktrace))
            {
                stacktrace = "UNKNOWN";
            }

            // The Exception property is never null after construction. The Exception built here
            // only carries exmsg, and its own StackTrace is null because it was never thrown.
            if (ex == null)
            {
                ex = new Exception(exmsg);
            }
            // Stored in UTC, whatever the local zone is.
            _time = DateTime.Now.ToUniversalTime();
            _recovered = recovered;
            _stacktrace = stacktrace;
            _e = ex;
            // These assignments go through the setters, so null arguments become "UNKNOWN", or
            // empty for UserComment.
            ExceptionHandler = handler;
            ExceptionMessage = exmsg;
            ExceptionType = extype;
            MethodName = method;
            ClassName = classname;
            UserComment = usercomment;
        }

        public Exception Exception
        {
            get
            {
                return _e;
            }
        }

        public DateTime ExceptionTime
        {
            get
            {
                return _time;
            }
        }

        public bool Recovered
        {
            get{
                return _recovered;
            }
        }

        public string AdditionalInfo
        {
            get
            {
                return _additionalInfo;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                _additionalInfo = value;
            }
        }

        public string UserComment {
            get { 
                return this._userComment;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                _userComment = value;
            }
        }

        public string ExceptionHandler
        {
            get { 
                return this._handler;
            }
            internal set
            {
                if (value == null)
                {
                    value = "UNKNOWN";
                }
                _handler = value;
            }
        }

        public string ExceptionMessage
        {
            get { 
                return this._exmessage;
            }
            internal set
            {
                if (value == null)
                {
                    value = "UNKNOWN";
                }
                _exmessage = value;
            }
        }

        /// <summary>
        /// Read from CommonConstants on each access rather than captured when the wrap is created.
        /// </summary>
        public string Version
        {
            get
            {
                return CommonConstants.Version;
            }
        }

        public string ExceptionType
        {
            get
            {
                return _extype;
            }
            set
            {
                if (value == null)
                {
                    value = "UNKNOWN";
                }
                _extype = value;
            }
        }

        public string InnerExceptionMessage
        {
            get
            {
                return _innermessage;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                _innermessage = value;
            }
        }

        public string MethodName
        {
            get { 
                return this._method;
            }
            set
            {
                if (value == null)
                {
                    value = "UNKNOWN";
                }
                _method = value;
            }
        }

        public string ClassName
        {
            get { 
                return this._class;
            }
            set
            {
                if (value == null)
                {
                    value = "UNKNOWN";
                }
                _class = value;
            }
        }

        /// <summary>
        /// The setter strips listed internal namespace prefixes. For example, "at
        /// LanveRel.Repository.Foo.Bar()" becomes "at .Foo.Bar()".
        /// </summary>
        public string StackTrace
        {
            get {
                return this._stacktrace;
            }
            set
            {
                if (value == null)
                {
                    value = "UNKNOWN";
                }
                // Replacements run in list order. A longer name that starts with an earlier,
                // shorter entry gets only its prefix removed: "LanveRel.RepositoryServices" is
                // cut by the "LanveRel.Repository" line first and leaves "Services".
                var sb = new StringBuilder(value);

                sb.Replace("Prism.Applications.Desktop.Common", string.Empty);
                sb.Replace("Prism.Applications.Desktop.PrismDesktop", string.Empty);
                sb.Replace("Prism.Runtime.AES", string.Empty);
                sb.Replace("Prism.Runtime.Common", string.Empty);
                sb.Replace("Prism.Libraries.QuestionComposition", string.Empty);
                sb.Replace("LanveRel.Repository", string.Empty);
                sb.Replace("LanveRel.IntelliAppServices", string.Empty);
                sb.Replace("LanveRel.RepositoryServices", string.Empty);
                sb.Replace("LanveRel.UALFormulaEditor", string.Empty);
                sb.Replace("LanveRel.GridServices", string.Empty);
                sb.Replace("LanveRel.Visualization", string.Empty);
                sb.Replace("LanveRel.InformationSharing", string.Empty);
                sb.Replace("LanveRel.InformationSourceManager", string.Empty);
                sb.Replace("LanveRel.InformationSourceWizard", string.Empty);

                _stacktrace = sb.ToString();
            }
        }

        public override string ToString()
        {
            var exceptiontext = new StringBuilder();

            exceptiontext.Append("Exception: ");
            exceptiontext.Append(ExceptionMessage);
            exceptiontext.Append(Environment.NewLine);
            exceptiontext.Append("Handler: ");
            exceptiontext.Append(ExceptionHandler);
            exceptiontext.Append(Environment.NewLine);
            exceptiontext.Append(Environment.NewLine);
            
            // InnerExceptionMessage starts as empty and its setter maps null to empty, so this
            // branch is taken every time. The label is written even when there is no inner
            // message.
            if (InnerExceptionMessage != null)
            {
                exceptiontext.Append("Inner Exception: ");
                exceptiontext.Append(InnerExceptionMessage);
                exceptiontext.Append(Environment.NewLine);
                exceptiontext.Append(Environment.NewLine);
            }

            exceptiontext.Append("Stack: ");
            exceptiontext.Append(Environment.NewLine);
            exceptiontext.Append(StackTrace);

            string exceptiontextstring = null;

            // The text is cut to its first 4000 characters. For example, a 4100-character text
            // loses its last 100 characters. Since the stack is appended last, the end of the
            // stack is what gets dropped, possibly mid-line.
            if (exceptiontext.Length > 4000)
            {
                exceptiontextstring = exceptiontext.ToString().Substring(0, 4000);
            }
            else
            {
                exceptiontextstring = exceptiontext.ToString();
            }
            return exceptiontextstring;
        }

        /// <summary>
        /// Returns null when ex is null or handler is null or empty, so callers must check the
        /// result. The thrown stack comes first (a null stack concatenates as empty), followed by
        /// the stack at this call, which includes this method's own frame. Because it is assigned
        /// through the StackTrace setter, the listed prefixes are stripped, unlike stacks given to
        /// a constructor.
        /// </summary>
        public static PrismExceptionWrap CreateAndAppendStackTrace(Exception ex, string handler, bool recovered)
        {
            if (ex == null || string.IsNullOrEmpty(handler))
            {
                return null;
            }
            var exwrap = new PrismExceptionWrap(ex, recovered, handler);
            exwrap.StackTrace = ex.StackTrace + new StackTrace().ToString();
            return exwrap;
        }

        private String _exmessage;
        private String _innermessage;
        private String _method;
        private String _class;
        private String _stacktrace;
        private String _handler;
        private String _extype;
        private String _userComment;
        private String _additionalInfo;
        private DateTime _time;
        private bool _recovered;
        private Exception _e;
    }
}
