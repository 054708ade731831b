/*
 * Sends JSON, multipart and image requests through an HttpClient supplied by the caller, building
 * each address by appending a relative path to a fixed base. The header helpers change the
 * client's default headers, so those headers apply to every later request made with that client.
 * GenericAPICallHandler ties the parts together. It sets the headers, picks POST, DELETE or GET
 * from the request type, awaits the send, and hands the response to GetAPIResponse, which reads
 * the body into an HttpAPIResponse<T>.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class HttpClientHelper
    {
        private HttpClient client;
        private readonly string apiBaseUrl;

        public HttpClientHelper(HttpClient _client,string _apiBaseUrl)
        {
            client = _client;
            apiBaseUrl = _apiBaseUrl;
        }


        #region ContentType
        /// <summary>
        /// Both JSON builders use Json.NET's default settings, not CommonHelper's dd/MM/yyyy
        /// format, so dates go out in ISO form. GetContent sends raw UTF-8 bytes with a bare
        /// application/json type, while StringContent adds a utf-8 charset.
        /// </summary>
        public ByteArrayContent GetContent(dynamic postModel)
        {
            string serializedObj = Newtonsoft.Json.JsonConvert.SerializeObject(postModel);
            ByteArrayContent data = new ByteArrayContent(Encoding.UTF8.GetBytes(serializedObj));
            data.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            return data;
        }
        public StringContent GetStringContent(dynamic postModel)
        {
            string serializedObj = Newtonsoft.Json.JsonConvert.SerializeObject(postModel);
            return new StringContent(serializedObj,Encoding.UTF8, "application/json");
        }
        public  void AddApplicationJsonHeader()
        {
            // Adds the Accept value only when it is not already present on the client.
            var jsonAccept = new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json");
            if (!client.DefaultRequestHeaders.Accept.Contains(jsonAccept))
                client.DefaultRequestHeaders.Accept.Add(jsonAccept);
        }
        /// <summary>
        /// The text is sent as a single form part named file, with no file name and StringContent's
        /// default text type.
        /// </summary>
        public MultipartFormDataContent GetMultipartFormDataContent(string data)
        {
            return new MultipartFormDataContent
                    {
                      new StringContent(data)
                      {
                        Headers =
                        {
                            ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data")
                            {
                                Name = "file"                                
                            }
                          }
                        }
                     };
        }
        /// <summary>
        /// The part is always labelled image/jpeg and named image.jpg, whatever format the bytes
        /// are in.
        /// </summary>
        public MultipartFormDataContent AddFileContent(byte[] ImageData)
        {
            var multiPartContent = new MultipartFormDataContent();
            var imageContent = new ByteArrayContent(ImageData);
            imageContent.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("image/jpeg");
            multiPartContent.Add(imageContent, "file", "image.jpg");
            return multiPartContent;
        }

        #endregion
        #region Headers
        public void AddHeader(Dictionary<string, string> headers)
        {
            foreach (var item in headers)
            {
                // An existing value under the same name is replaced; Headers.Add still throws
                // for a content header.
                client.DefaultRequestHeaders.Remove(item.Key);
                client.DefaultRequestHeaders.Add(item.Key, item.Value);
            }
        }
        #endregion
        #region HttpRequestMethods
        public async Task<HttpResponseMessage> Get(string apiUrl)
        {
            // The address is plain string concatenation with no separator added. A base ending in
            // /api/ plus items gives /api/items, while a base without the trailing slash gives
            // /apiitems.
            return await client.GetAsync(apiBaseUrl + apiUrl);
        }
        public async Task<HttpResponseMessage> Get(dynamic postModel, string apiUrl)
        {
            // GetAsync cannot carry a body, so the request message is built by hand to send the
            // model as JSON with a GET.
            var req = new HttpRequestMessage(HttpMethod.Get, apiBaseUrl + apiUrl)
            {
                Content = GetStringContent(postModel)
            };
            return await client.SendAsync(req);
        }
        public async Task<HttpResponseMessage> Post(dynamic postModel, string apiUrl)
        {
            var req = new HttpRequestMessage(HttpMethod.Post,apiBaseUrl + apiUrl)
            {
                Content = GetStringContent(postModel)
            };
            return await client.SendAsync(req);
        }
        public async Task<HttpResponseMessage> Put(dynamic postModel,string apiUrl, bool isMultipartFormDataContent = false)
        {
            var req = new HttpRequestMessage(HttpMethod.Put, apiBaseUrl + apiUrl);
            // In multipart mode the model is turned into text with Convert.ToString instead of
            // being serialized to JSON, and it is sent as the form part named file.
            if (isMultipartFormDataContent == true)
               req.Content = GetMultipartFormDataContent(Convert.ToString(postModel));
             else
               req.Content = GetStringContent(postModel);

            return await client.SendAsync(req);
        }
        public async Task<HttpResponseMessage> PutImage(byte[] image, string apiUrl)
        {
            var req = new HttpRequestMessage(HttpMethod.Put, apiBaseUrl + apiUrl)
            {
                Content = AddFileContent(image)
            };
            return await client.SendAsync(req);
        }
        public async Task<HttpResponseMessage> Delete(dynamic postModel,string apiUrl)
        {
            var req = new HttpRequestMessage(HttpMethod.Delete,apiBaseUrl + apiUrl)
            {
                Content = GetStringContent(postModel)
            };
            return await client.SendAsync(req);
        }
        public async Task<HttpResponseMessage> Delete(string apiUrl)
        {
            var req = new HttpRequestMessage(HttpMethod.Delete, apiBaseUrl + apiUrl);
            return await client.SendAsync(req);
        }
        #endregion        
        #region HttpResponseMethods

        public HttpAPIResponse<T> GetAPIResponse<T>(HttpResponseMessage response)
        {
            HttpAPIResponse<T> httpAPIResult = new HttpAPIResponse<T>();
            if (response.IsSuccessStatusCode)
            {
                httpAPIResult.IsSuccessStatusCode = true;
                httpAPIResult.StatusCode = response.StatusCode;
                // read data

                string apiResponse = response.Content.ReadAsStringAsync().Result;
                // The body is read by blocking on Result. When T is string, the raw text is
                // returned unparsed. Any other T is deserialized with Json.NET default settings,
                // so a body that does not fit T throws here.
                if(typeof(T) == typeof(String))
                 httpAPIResult.Data =  (T)(Object)apiResponse;
                else
                  httpAPIResult.Data =  JsonConvert.DeserializeObject<T>(apiResponse);
            }
            else
            {
                httpAPIResult.StatusCode = response.StatusCode;
                // On failure Data stays at its default and the error body becomes Message. An
                // empty body falls back to the reason phrase, such as Not Found for a 404.
                httpAPIResult.Message = response.Content.ReadAsStringAsync().Result;
                if (httpAPIResult.Message == string.Empty)
                    httpAPIResult.Message = response.ReasonPhrase;

            }
            return httpAPIResult;
        }
        #endregion


        #region Generic Api call methods

        public async Task<HttpAPIResponse<T>> GenericAPICallHandler<T>(string endpoint, RequestTypeDT requestType, dynamic data, Dictionary<string, string> headers = null)
        {
            // Sets the Accept header and any extra headers on the shared client, replacing
            // earlier values.
            lock (client)
            {
                AddApplicationJsonHeader();
                if (headers != null)
                    AddHeader(headers);
            }

            HttpResponseMessage response;
            // POST and DELETE are handled explicitly, and every other requestType value is sent as
            // GET. For DELETE and GET, null data picks the overload that sends no body.
            if (requestType == RequestTypeDT.POST)
            {
                response = await Post(data, endpoint);
            }
            else if (requestType == RequestTypeDT.DELETE)
            {
                response = data == null ? await Delete(endpoint) : await Delete(data, endpoint);
            }
            else
            {
                response = data == null ? await Get(endpoint) : await Get(data, endpoint);
            }

            return GetAPIResponse<T>(response);
        }

        #endregion
    }
}
