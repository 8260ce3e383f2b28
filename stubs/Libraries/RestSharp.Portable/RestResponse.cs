// Replacement for RestSharp.Portable (not served by any registry): the response the Mobile project reads.
namespace RestSharp.Portable
{
    public interface IRestResponse
    {
        bool IsSuccess { get; }
        string StatusDescription { get; }
        string Content { get; }
    }

    public interface IRestResponse<T> : IRestResponse
    {
        T Data { get; }
    }

    public class RestResponse<T> : IRestResponse<T>
    {
        public bool IsSuccess { get; set; }
        public string StatusDescription { get; set; }
        public string Content { get; set; }
        public T Data { get; set; }
    }
}
