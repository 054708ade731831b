using System.Net.Http;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Every client shares one HttpClientHandler, so connections are pooled and reused
    // instead of opening a fresh one per call; the clients never dispose that handler.

    public static class ClubHttp
    {
        private const int DefaultTimeoutSeconds = 30;

        private static readonly HttpClientHandler SharedHandler = new HttpClientHandler();

        public static HttpClient CreateClient() { return CreateClient(DefaultTimeoutSeconds); }

        public static HttpClient CreateClient(int aTimeoutSeconds)
        {
            // Passing false keeps the shared handler alive when a client is disposed. Timeout is
            // set per client. A value of zero or less throws ArgumentOutOfRangeException from the
            // HttpClient setter.
            return new HttpClient(SharedHandler, false) { Timeout = System.TimeSpan.FromSeconds(aTimeoutSeconds) };
        }
    }
}
