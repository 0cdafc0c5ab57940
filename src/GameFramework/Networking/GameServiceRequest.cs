using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace MelraRel.Android.GameFramework.Networking
{
    /// <summary>
    /// Sends requests to the game services over HTTP.
    /// </summary>
    public static class GameServiceRequest
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Posts the fields as a form (application/x-www-form-urlencoded) to the address, in the background;
        /// then calls back with the task, whose Error is set when the post failed or the service refused it.
        /// </summary>
        public static void Send(Task task, Uri uri, HttpParam[] p, Action<Task> callback)
        {
            var content = new FormUrlEncodedContent(p.Select(param => new KeyValuePair<string, string>(param.Name, param.Value)));
            client.PostAsync(uri, content).ContinueWith(post =>
            {
                try
                {
                    using (HttpResponseMessage response = post.Result)
                    {
                        response.EnsureSuccessStatusCode();
                    }
                }
                catch (AggregateException e)
                {
                    task.Error = e.GetBaseException();
                }
                catch (HttpRequestException e)
                {
                    task.Error = e;
                }
                content.Dispose();
                callback(task);
            });
        }
    }
}
