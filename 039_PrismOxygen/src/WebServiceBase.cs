using System;
using System.Net;
using Prism.Runtime.Base.Tools;

namespace Prism.Oxygen
{
    /// <summary>
    /// The base class for the web services. 
    /// </summary>
    public abstract class WebServiceBase
    {
        /// <summary>
        /// Runs the safe.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>True if the action ran without an exception.</returns>
        protected virtual bool RunSafe(Action action)
        {
            // False means the action threw and a status code has already been set on the response.
            bool result = false;
            try
            {
                action();
                result = true;
            }
            catch (WebProtocolException exc)
            {
                // Protocol exceptions pass their own status and message to the client and are not
                // logged.
                Return(exc.StatusCode, exc.Message);
            }
            catch (Exception exc)
            {
                Logger.Instance.AppendException(exc, $"{this.GetType().Name}");
                // Any other exception is logged and answered with 500, carrying the exception
                // message.
                Return(HttpStatusCode.InternalServerError, exc.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the specified status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="description">The description.</param>
        protected virtual void Return(HttpStatusCode status, string description)
        {
            Return(status);
            // Needs a current WCF operation context; called outside a request, Current is null.
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.StatusDescription = description;
        }

        /// <summary>
        /// Returns the specified status.
        /// </summary>
        /// <param name="status">The status.</param>
        protected virtual void Return(HttpStatusCode status)
        {
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.StatusCode = status;
        }
    }
}
