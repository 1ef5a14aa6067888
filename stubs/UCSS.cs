// Replacement of the Ucss plug-in: UCSS.HTTP.PostForm really posts the form and calls back on the
// frame loop in a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Ucss
{
    public delegate void EventHandlerHTTPBytes(byte[] bytes, string transactionId);
    public delegate void EventHandlerServiceError(string error, string transactionId);
    public delegate void EventHandlerServiceTimeOut(string transactionId);

    public static class UCSS
    {
        public static class HTTP
        {
            class Request
            {
                public string id;
                public Task<HttpResponseMessage> reply;
                public Task<byte[]> body;
                public int frame;
                public EventHandlerHTTPBytes onBytes;
                public EventHandlerServiceError onError;
                public EventHandlerServiceTimeOut onTimeout;
            }

            static HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
            static List<Request> requests = new List<Request>();
            static int count;

            public static string PostForm(string url, WWWForm form, EventHandlerHTTPBytes onBytes, EventHandlerServiceError onError, EventHandlerServiceTimeOut onTimeout, int timeoutSeconds)
            {
                HttpContent content;
                if (form.files.Count == 0)
                {
                    content = new FormUrlEncodedContent(form.fields);
                }
                else
                {
                    MultipartFormDataContent multipart = new MultipartFormDataContent();
                    foreach (KeyValuePair<string, string> field in form.fields) multipart.Add(new StringContent(field.Value), field.Key);
                    foreach (var file in form.files) multipart.Add(new ByteArrayContent(file.data), file.name, file.fileName);
                    content = multipart;
                }
                Request request = new Request { id = (++count).ToString(), frame = Host.frameCount, onBytes = onBytes, onError = onError, onTimeout = onTimeout };
                request.reply = client.PostAsync(url, content, new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)).Token);
                requests.Add(request);
                return request.id;
            }

            internal static void reset() { requests.Clear(); }

            internal static void tick()
            {
                foreach (Request r in requests.ToList())
                {
                    if (r.frame == Host.frameCount) continue;
                    try
                    {
                        if (r.body == null)
                        {
                            if (!r.reply.IsCompleted) continue;
                            if (r.reply.IsCompletedSuccessfully && r.reply.Result.IsSuccessStatusCode)
                            {
                                r.body = r.reply.Result.Content.ReadAsByteArrayAsync();
                                continue;
                            }
                            requests.Remove(r);
                            if (r.reply.IsCanceled) r.onTimeout?.Invoke(r.id);
                            else r.onError?.Invoke(r.reply.IsFaulted ? r.reply.Exception.InnerException.Message : "HTTP " + (int)r.reply.Result.StatusCode, r.id);
                        }
                        else if (r.body.IsCompleted)
                        {
                            requests.Remove(r);
                            r.onBytes(r.body.Result, r.id);
                        }
                    }
                    catch (Exception e)
                    {
                        Host.logError(e);
                    }
                }
            }
        }
    }
}
