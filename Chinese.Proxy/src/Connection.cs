/*
 * Sends a JSON object as a UTF-8 text POST body to a controller/action address under BaseAddress
 * and returns the reply parsed as JSON. The first PostAsync overload only reorders its arguments
 * into the second, which does all the work. Failures are not thrown to the caller but come back as
 * a JObject whose "error" property holds the exception text, so callers check for that property.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;


namespace Chinese.Proxy
{
    public class Connection
    {
        // The service's base address: a setting, so that runs and tests can point it elsewhere.
        public static string BaseAddress { get; set; } = "https://www.service.example/wcf/";

        /// <summary>
        /// Takes the controller first and forwards to the action-first overload, so both argument
        /// orders reach the same request code.
        /// </summary>
        public async Task<JContainer> PostAsync(string controller, string action, JObject parameters)
        {
            return await PostAsync(action, parameters, controller);
        }

        public async Task<JContainer> PostAsync(string action, JObject parameters, string controller = "chinese")
        {
            JContainer jo = new JObject();
            try
            {
                // A new GUID is appended on every call, so no two request addresses repeat, e.g.
                // ".../chinese/list&once=<guid>".
                string requesturi = BaseAddress + controller + "/" + action+ "&once=" + Guid.NewGuid().ToString() ;

                HttpWebRequest request = await Task.Run(() => WebRequest.CreateHttp(requesturi));
                request.ContentType = "text/plain";
                request.Accept = "application/json; charset=utf-8";
                request.Method = "POST";

                System.IO.Stream reqs_ = await request.GetRequestStreamAsync();
                try
                {
                    // With null parameters the request is sent with an empty body.
                    if (parameters != null)
                    { 
                    var body = Encoding.UTF8.GetBytes(parameters.ToString());
                    await reqs_.WriteAsync(body, 0, body.Length);
                    }
                }
                finally { if (reqs_ != null) { reqs_.Dispose(); } }

                using (WebResponse wr_ = await request.GetResponseAsync())
                {
                    System.IO.Stream s1 = wr_.GetResponseStream();
                    try
                    {
                        StringBuilder str = new StringBuilder();
                        using (var reader = new StreamReader(s1, Encoding.UTF8))
                        {
                            str = new StringBuilder(await reader.ReadToEndAsync());
                        }

                        // The reply is tried as an object, then as an array; if neither parses,
                        // "error" holds a two-item array of the parse exception text and the raw
                        // reply.
                        try { jo = JObject.Parse(str.ToString()); }
                        catch
                        {
                            try
                            {
                                jo = JArray.Parse(str.ToString());
                            }
                            catch (Exception ex)
                            { jo = new JObject(new JProperty("error", new JArray(ex.ToString(), str.ToString()))); }
                        }

                        str.Clear();
                    }
                    finally { if (s1 != null) { s1.Dispose(); } }
                }
            }
            catch (Exception e)
            {
                // Any failure in building, sending or reading the request ends here, including
                // non-success HTTP statuses, which GetResponseAsync raises as a WebException.
                return new JObject(new JProperty("error", e.ToString()));
            }


            return jo;
        }


    }
}
