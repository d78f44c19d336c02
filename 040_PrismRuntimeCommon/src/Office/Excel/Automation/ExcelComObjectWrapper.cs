using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Prism.Runtime.Common.ComWrappers;

namespace Prism.Runtime.Common.Office.Excel.Automation
{
    /// <summary>
    /// Base of the late-bound Excel wrappers. Excel automation rejects calls made under a thread
    /// culture other than the one of its installed language ("Old format or invalid type
    /// library"), so every call here runs under en-US and restores the caller's culture after.
    /// </summary>
    public class ExcelComObjectWrapper : ComObjectWrapper
    {
        private static readonly CultureInfo ExcelCulture = new CultureInfo("en-US");

        public ExcelComObjectWrapper(string progId) : base(progId)
        {
        }

        public ExcelComObjectWrapper(string progId, bool attachToExisting) : base(progId, attachToExisting)
        {
        }

        protected ExcelComObjectWrapper(object comObject) : base(comObject)
        {
        }

        /// <summary>Runs <paramref name="call"/> under the Excel culture.</summary>
        protected static object InExcelCulture(Func<object> call)
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = ExcelCulture;
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        protected object InvokeMethod(string methodName, params object[] parameters)
        {
            return InExcelCulture(() => base.InvokeMethod(methodName, parameters));
        }

        protected override object InvokeMethod(string methodName)
        {
            return InvokeMethod(methodName, new object[] { });
        }

        protected object GetProperty(string propertyName, params object[] parameters)
        {
            return InExcelCulture(() => base.GetProperty(propertyName, parameters));
        }

        protected override object GetProperty(string propertyName)
        {
            return GetProperty(propertyName, new object[] { });
        }

        protected override object SetProperty(string propertyName, object propertyValue)
        {
            return InExcelCulture(() => base.SetProperty(propertyName, new object[] { propertyValue }));
        }

        /// <summary>Reads a property of another COM object (not wrapped) under the Excel culture.</summary>
        protected static object XLGetProperty(object comObject, string propertyName, params object[] parameters)
        {
            return InExcelCulture(() => ComObjectWrapper.GetProperty(comObject, propertyName, parameters));
        }
    }
}
