// Stand-ins for UnityEngine.WWW and WWWForm: a real HTTP POST of the form's fields through
// HttpClient (which honours http_proxy). Yielding the WWW waits until the answer is in; error is
// null on success (text holds the body), else the failure.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        string errorText;
        string bodyText = "";

        public WWW(string url, WWWForm form)
        {
            task = Post(url, form);
        }

        async Task Post(string url, WWWForm form)
        {
            try
            {
                using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false))
                {
                    bodyText = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                errorText = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        // The frames are simulated, so the wait blocks until the request is answered.
        public override bool keepWaiting
        {
            get
            {
                task.Wait();
                return false;
            }
        }

        public string error
        {
            get { return task.IsCompleted ? errorText : null; }
        }

        public string text
        {
            get { return task.IsCompleted ? bodyText : ""; }
        }
    }
}
