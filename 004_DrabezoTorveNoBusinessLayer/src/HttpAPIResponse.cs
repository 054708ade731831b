/*
 * Carries an HTTP call's status code, success flag, failure message and typed payload. The full
 * constructor leaves the success flag false unless it is passed.
 */
using System.Net;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class HttpAPIResponse<T>
    {
        public HttpAPIResponse() { }
        public HttpAPIResponse(HttpStatusCode code, string message, T data, bool isSuccessStatusCode = false)
        {
            StatusCode = code;
            IsSuccessStatusCode = isSuccessStatusCode;
            Message = message;
            Data = data;
        }
        public string Message { get; set; }
        public T Data { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public bool IsSuccessStatusCode { get; set; }
    }
}
