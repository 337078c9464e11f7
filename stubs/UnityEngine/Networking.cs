// Stand-in for Unity's UnityEngine.Networking: UnityWebRequest.Get as a real HTTP GET (HttpClient, which honours the proxy variables) on a background task.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest
    {
        private readonly string m_Url;

        private UnityWebRequest(string i_Url)
        {
            m_Url = i_Url;
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        // True when the request could not connect or timed out.
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Get(string i_Url)
        {
            return new UnityWebRequest(i_Url);
        }

        /// <summary>The operation is done once the response (or the failure) is in; a coroutine polls it each frame.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    // A client per request, so it takes the proxy setting in force now.
                    using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                    using HttpResponseMessage response = await client.GetAsync(m_Url);
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                finally
                {
                    operation.m_Done = true;
                }
            });
            return operation;
        }
    }
}
