/*
 * Declares the web contract for user administration and the password flows, with JSON bodies and
 * results passed as bare streams. Reads use GET with query-string parameters. Changes use POST
 * with a JSON body, except deletion.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Prism.Web.Server
{
    /// <summary>
    /// User administration and password flows (UsersService); users travel as JSON.
    /// </summary>
    [ServiceContract]
    public interface IUsersService
    {
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/get?id={id}")]
        Stream GetUser(string id);

        /// <summary>
        /// Offset, count and the ad flag are typed parameters bound from the query string; the ad
        /// flag is passed on as searchActiveDirectory.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/search?term={term}&offset={offset}&count={count}&ad={searchActiveDirectory}")]
        Stream Search(string term, int offset, int count, bool searchActiveDirectory);

        /// <summary>
        /// Takes no term or paging parameters.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/all")]
        Stream All();

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/update")]
        void Update(Stream input);

        /// <summary>
        /// The only POST here that returns a stream; update, changepassword, recoverpassword and
        /// activate return nothing.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/add")]
        Stream Add(Stream input);

        /// <summary>
        /// Deletion is mapped to GET at /del with the id in the query string, not to POST or
        /// DELETE.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/del?id={id}")]
        void Delete(string id);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/changepassword")]
        void ChangePassword(Stream input);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/recoverpassword")]
        void RecoverPassword(Stream input);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/activate")]
        void Activate(Stream input);
    }
}
