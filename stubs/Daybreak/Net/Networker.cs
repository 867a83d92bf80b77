// Stand-in for the maker's shared library: the HTTP client for the vendor's servers, pointed at
// the address that the program gives it.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Daybreak.Net
{
    public class Networker
    {
        public HttpClient Client { get; }

        public Networker(Uri baseAddress)
        {
            Client = new HttpClient { BaseAddress = baseAddress };
        }

        /// <summary>
        /// GETs relativePath from the server as text; throws HttpRequestException on a failed status.
        /// </summary>
        public async Task<string> GetStringAsync(string relativePath, CancellationToken token)
        {
            using (var response = await Client.GetAsync(relativePath, token).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}
