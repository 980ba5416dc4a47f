/*
 * Posts a set of binary logs and a text description to a fixed URL as one multipart form request
 * and returns the server's reply as text. Each log is cut into frames of at most 8192 bytes, each
 * sent as its own form part. Any exception is logged and turned into a failure message instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SF.Common.Logging;
using XLog;

namespace BRITEVEX.Arena.Dev
{
    public class LogSender
    {
        /// <summary>
        /// Delegate type that builds a sender for a given URL; ServicePopupController takes one and
        /// hands it to its base class.
        /// </summary>
        public delegate LogSender Factory(string url);
        
        private static readonly Logger Log = LogManager.Default.GetLogger("LogSender");
        private readonly string _url;
        private readonly Func<HttpClient> _createClient;

        public LogSender(string url, Func<HttpClient> createClient)
        {
            _url = url;
            _createClient = createClient;
        }

        public async Task<string> SendLogs(IList<byte[]> logs, string description)
        {
            const int maxFrameSize = 8192; 
            
            try
            {
                using (var httpClient = _createClient())
                {
                    var multipartContent = new MultipartFormDataContent();
                    multipartContent.Add(new StringContent(description), "description");
                
                    for (var index = 0; index < logs.Count(); index++)
                    {
                        var b = logs[index];
                        
                        for (var i = 0; i < b.Length; i += maxFrameSize)
                        {
                            // Part names are "log", the log index, "_" and the frame number: a
                            // 20000-byte log at index 1 gives log1_0 and log1_1 of 8192 bytes and
                            // log1_2 of 3616 bytes, while an empty log adds no part.
                            multipartContent.Add(new ByteArrayContent(b, i, Math.Min(maxFrameSize, b.Length - i)), "log" + index + "_" + i / maxFrameSize);
                        }
                    }
                    
                    var result = await httpClient.PostAsync(_url, multipartContent);
                    // The body is returned whatever the status code, since PostAsync does not
                    // throw on a non-success response.
                    var responseString = await result.Content.ReadAsStringAsync();

                    return responseString;
                }
            }
            catch (Exception ex)
            {
                Log.Warn(LogCategory.Critical, string.Format(@"Unable to post content to url {0}", _url), ex);
                return "Log sending failed:" + Environment.NewLine + ex.Message;
            }
        }
    }
}
