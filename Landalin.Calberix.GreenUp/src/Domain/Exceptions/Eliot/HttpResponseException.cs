/*
 * Extends HttpRequestException with the HTTP status code of a response; the status-only
 * constructor keeps the base's default message, and the other sets the given one.
 */
using System.Net;
using System.Net.Http;

namespace Landalin.Calberix.GreenUp.Domain.Exceptions.Eliot
{
    public class HttpResponseException : HttpRequestException
    {
        public HttpStatusCode StatusCode { get; }

        public HttpResponseException(HttpStatusCode statusCode)
        {
            StatusCode = statusCode;
        }

        public HttpResponseException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }
    }
}
