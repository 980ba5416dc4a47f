/*
 * Captures an HTTP method, a target URI and encoded parameters, and decides at construction
 * whether the parameters go into the URI or into a form-encoded body.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Core.Http
{
    public class HttpRequest
    {
        public readonly HttpMethod Method;

        public readonly string Uri;

        public readonly string Query;

        public HttpRequest(HttpMethod method, string uri, object request = null, RequestPlacement requestPlacement = RequestPlacement.WebForms, Func<object, string> createQuery = null)
        {
            Method = method;

            // GET always puts parameters into the URI, whatever placement is asked for. Query is
            // then empty, so a non-GET request with QueryString placement sends an empty body.
            if (method == HttpMethod.Get || requestPlacement == RequestPlacement.QueryString)
            {
                Uri = request == null ? uri : UriQueryBuilder.Build(uri, request);
                Query = String.Empty;
            }
            else
            {
                Uri = uri;
                // With a null request object, Query stays null, and GetContent turns that into an
                // empty byte array.
                if (request != null) Query = createQuery != null ? createQuery(request) : UriQueryBuilder.Build(request, encode: true);
            }
        }

        public virtual HttpContent GetContent()
        {
            if (Method == HttpMethod.Get) return null;

            // The body is the Query string turned into bytes by HttpUtil.GetRequestBytes.
            var content = new ByteArrayContent(HttpUtil.GetRequestBytes(Query));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded") { CharSet = "utf-8" };
            return content;
        }
    }
}
