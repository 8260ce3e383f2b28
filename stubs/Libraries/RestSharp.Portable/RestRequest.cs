// Replacement for RestSharp.Portable (not served by any registry): the request the Mobile project forms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace RestSharp.Portable
{
    /// <summary>
    /// Offers only headers, parameters and a JSON body; the library's request can also carry files,
    /// which this stub cannot.
    /// </summary>
    public class RestRequest
    {
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> query = new List<KeyValuePair<string, string>>();
        object body;
        bool hasBody;

        public RestRequest(HttpMethod method)
        {
            Method = method;
        }

        public HttpMethod Method { get; private set; }

        public RestRequest AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        /// <summary>
        /// A form field on POST and PUT, a query parameter otherwise.
        /// </summary>
        public RestRequest AddParameter(string name, object value)
        {
            parameters.Add(new KeyValuePair<string, string>(name, Convert.ToString(value)));
            return this;
        }

        public RestRequest AddQueryParameter(string name, object value)
        {
            query.Add(new KeyValuePair<string, string>(name, Convert.ToString(value)));
            return this;
        }

        /// <summary>
        /// The body, sent as JSON.
        /// </summary>
        public RestRequest AddBody(object value)
        {
            body = value;
            hasBody = true;
            return this;
        }

        internal HttpRequestMessage ToMessage(string url)
        {
            var isForm = Method == HttpMethod.Post || Method == HttpMethod.Put;
            var pairs = isForm ? query : query.Concat(parameters).ToList();
            var target = url;
            if (pairs.Count > 0)
                target += (url.Contains("?") ? "&" : "?") + string.Join("&", pairs.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));

            var message = new HttpRequestMessage(Method, target);
            if (hasBody)
                message.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            else if (isForm && parameters.Count > 0)
                message.Content = new FormUrlEncodedContent(parameters);

            foreach (var header in headers)
            {
                // Content-Type follows the body that is sent.
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    continue;
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }
    }
}
