using System;
using System.IO;
using System.Net;
using System.ServiceModel.Web;
using System.Text;
using System.Dynamic;
using Newtonsoft.Json;
using Prism.Runtime.Base.Tools;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http.Session;

namespace Prism.Web.Server
{
    /// <summary>
    /// Base of the REST (web-HTTP) services: reading JSON bodies, writing JSON answers, setting the
    /// HTTP status, and running an operation so that its errors become HTTP answers.
    /// </summary>
    public abstract class ServiceBase
    {
        /// <summary>
        /// Sets the status (and description) of the answer being built.
        /// </summary>
        protected void Return(HttpStatusCode status, string description = null)
        {
            var context = WebOperationContext.Current;
            if (context == null) return;
            context.OutgoingResponse.StatusCode = status;
            if (description != null)
            {
                context.OutgoingResponse.StatusDescription = description;
            }
        }

        /// <summary>
        /// Runs the action; a WebProtocolException answers with its status and message, any other
        /// exception is logged and answers 500. Returns false when the action failed.
        /// </summary>
        protected bool RunSafe(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (WebProtocolException ex)
            {
                Return(ex.StatusCode, ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Instance.AppendException(ex, GetType().Name);
                Return(HttpStatusCode.InternalServerError, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Runs the function as RunSafe does and writes its result as JSON; null when it failed.
        /// </summary>
        protected Stream StreamOutSafe(Func<object> function)
        {
            object result = null;
            if (!RunSafe(() => result = function()))
            {
                return null;
            }
            return StreamOut(result);
        }

        /// <summary>
        /// The object as a UTF-8 JSON answer.
        /// </summary>
        protected Stream StreamOut(object o)
        {
            var context = WebOperationContext.Current;
            if (context != null)
            {
                context.OutgoingResponse.ContentType = "application/json; charset=utf-8";
            }
            // The write-only serializer takes the dynamic models (dobject, obj, arrays) with its
            // converters and plain or anonymous objects by their public properties.
            string json = o == null ? "null" : JsonConvert.SerializeObject(o, JsonExtensions.WriteOnlySettings);
            return new MemoryStream(Encoding.UTF8.GetBytes(json));
        }

        /// <summary>
        /// Reads the JSON body as dobject (or darray). With checkLicense, an invalid licence answers
        /// 403 and gives null.
        /// </summary>
        protected dynamic StreamIn(Stream input, bool checkLicense = false)
        {
            if (checkLicense && !License.IsValid)
            {
                Return(HttpStatusCode.Forbidden, "The license is missing or not valid");
                return null;
            }
            try
            {
                return JsonExtensions.ReadDynamic(input);
            }
            catch (JsonException ex)
            {
                Return(HttpStatusCode.BadRequest, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the JSON body as obj.
        /// </summary>
        protected obj StreamInV2(Stream input)
        {
            try
            {
                return obj.FromJson(input);
            }
            catch (JsonException ex)
            {
                Return(HttpStatusCode.BadRequest, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The text value of the argument; when it is missing or empty the answer is 400 and the
        /// result null.
        /// </summary>
        protected string CheckArgumentString(object args, string name)
        {
            string value = args == null ? null : Convert.ToString((object)dobject.Get(args, name));
            if (string.IsNullOrEmpty(value))
            {
                Return(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_ArgumentMissing, name));
                return null;
            }
            return value;
        }

        /// <summary>
        /// Whether the text argument is given; when it is missing or empty the answer is 400.
        /// </summary>
        protected bool VerifyInputstringNullOrEmpty(string value, string name)
        {
            if (!string.IsNullOrEmpty(value)) return true;
            Return(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_ArgumentMissing, name));
            return false;
        }

        /// <summary>
        /// Whether the argument is an e-mail address (name@host); 400 otherwise.
        /// </summary>
        protected bool ValidateEmailArgument(string email)
        {
            if (!VerifyInputstringNullOrEmpty(email, "email")) return false;
            try
            {
                if (new System.Net.Mail.MailAddress(email).Address == email) return true;
            }
            catch (FormatException)
            {
            }
            Return(HttpStatusCode.BadRequest, string.Format(CommonResources.Error_UnexpectedArgumentValue, "email"));
            return false;
        }

        /// <summary>
        /// The value of a header of the incoming request; null outside a web operation.
        /// </summary>
        protected string GetHeaderValue(HttpRequestHeader header)
        {
            var context = WebOperationContext.Current;
            return context == null ? null : context.IncomingRequest.Headers[header];
        }

        /// <summary>
        /// Whether a user is signed in; 401 otherwise.
        /// </summary>
        protected bool CheckLoggedIn()
        {
            if (CurrentUser.CheckLoggedIn()) return true;
            Return(HttpStatusCode.Unauthorized);
            return false;
        }

        /// <summary>
        /// Whether the signed-in user is an administrator; 401 otherwise.
        /// </summary>
        protected bool CheckAdmin()
        {
            if (CurrentUser.CheckAdmin()) return true;
            Return(HttpStatusCode.Unauthorized);
            return false;
        }
    }
}
