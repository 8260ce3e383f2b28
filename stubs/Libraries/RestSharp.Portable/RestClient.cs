// Replacement for RestSharp.Portable (not served by any registry): the members the Mobile project calls,
// over HttpClient and Newtonsoft.Json.
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace RestSharp.Portable
{
    public class RestClient : IDisposable
    {
        readonly string url;
        readonly HttpClient http = new HttpClient();

        public RestClient(string url)
        {
            this.url = url;
        }

        public TimeSpan Timeout { get { return http.Timeout; } set { http.Timeout = value; } }

        /// <summary>
        /// Sends the request; a status other than success throws, as the library does by default.
        /// </summary>
        public async Task<IRestResponse> Execute(RestRequest request)
        {
            var message = request.ToMessage(url);
            using (var response = await http.SendAsync(message))
            {
                var content = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException(string.Format("{0} ({1}): {2}", (int)response.StatusCode, response.ReasonPhrase, content));
                return new RestResponse<object> { IsSuccess = true, StatusDescription = response.ReasonPhrase, Content = content };
            }
        }

        public async Task<IRestResponse<T>> Execute<T>(RestRequest request)
        {
            var raw = await Execute(request);
            return new RestResponse<T>
            {
                IsSuccess = raw.IsSuccess,
                StatusDescription = raw.StatusDescription,
                Content = raw.Content,
                Data = string.IsNullOrEmpty(raw.Content) ? default(T) : JsonConvert.DeserializeObject<T>(raw.Content)
            };
        }

        public void Dispose()
        {
            http.Dispose();
        }
    }
}
