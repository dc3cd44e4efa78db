/*
 * Thin async wrappers over HttpClient: a GET, a JSON POST and a raw-bytes POST. Each call makes
 * its own client and returns the response body whatever its status code.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;

public static class HttpClientHelper
{
    public static async Task<string> Get(string link)
    {
        try
        {
            using (HttpClient httpClient = new HttpClient())
            {
                var response = await httpClient.GetAsync(link);
                return await response.Content.ReadAsStringAsync();
            }
        }
        catch (Exception e)
        {
            // Everything from the first '?' on is dropped from the URL in the error message, so
            // query parameters are not written there.
            int queryIndex = link.IndexOf('?');
            throw new Exception($"http request fail: {(queryIndex >= 0 ? link.Substring(0, queryIndex) : link)}\n{e}");
        }
    }

    public static async Task<string> Post(string link, string data, long token)
    {
        try
        {
            using (HttpClient httpClient = new HttpClient())
            {
                StringContent content = new StringContent(data, Encoding.UTF8, "application/json");
                var response = await httpClient.PostAsync(link, content);
                return await response.Content.ReadAsStringAsync();
            }
        }
        catch (Exception e)
        {
            // The rethrown exception keeps the original one's text, with the full URL in front of
            // it.
            throw new Exception($"http request fail: {link}\n{e}");
        }
    }

    public static async Task<(byte[], int)> Post(string link, byte[] bytes, int len, long token)
    {
        using (HttpClient httpClient = new HttpClient())
        {
            HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, link);
            // Only the first len bytes of the buffer are sent.
            req.Content = new ByteArrayContent(bytes, 0, len);
            // The token's decimal text is used as the whole Authorization header value.
            req.Headers.Authorization = new AuthenticationHeaderValue(token.ToString());
            var task = await httpClient.SendAsync(req);
            var res = await task.Content.ReadAsByteArrayAsync();
            // The length returned is always the length of the returned array. With no try block
            // here, failures reach the caller unwrapped.
            return (res, res.Length);
        }
    }
}
