// Stand-in for the maker's web API (licence, sign-in, update check and feedback), which can't be
// had here. It answers LicenseClient's requests, POST <server>api/init=<name> with a JSON body,
// with { data, title, msg, LicenseInfo }. As a licence server stand-in it registers no licence:
// verify and register always refuse. Accounts made by signup live in memory until it stops.
//
//   ApiServer PORT [REVISION [NOTICE]]
//
// listens on http://localhost:PORT/; point the program's ApiServer and ApiFallServer settings
// at http://localhost:PORT/app/. Given REVISION, checkupdate offers that revision to a program
// whose revision is lower, and verify's refusal tells of it as UpdateMsg. Given NOTICE, verify's
// refusal carries it as CustomMsg. Either puts the item in the program's Alerts menu.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiStandIn
{
    public class ApiServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly int revision;
        private readonly string notice;
        // Email → name and password of each account made by signup.
        private readonly ConcurrentDictionary<string, Tuple<string, string>> accounts = new ConcurrentDictionary<string, Tuple<string, string>>();

        public ApiServer(int port, int revision, string notice = null)
        {
            listener.Prefixes.Add("http://localhost:" + port + "/");
            this.revision = revision;
            this.notice = notice;
        }

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            ApiServer server = new ApiServer(port, args.Length > 1 ? int.Parse(args[1]) : 0, args.Length > 2 ? args[2] : null);
            server.Start();
            Console.WriteLine("API stand-in listening on http://localhost:" + port + "/app/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return; // stopped
                    }
                    Serve(context);
                }
            });
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            int at = path.IndexOf("api/init=");
            JObject reply = null;
            try
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    JObject request = JObject.Parse(reader.ReadToEnd());
                    if (at >= 0)
                    {
                        reply = Reply(path.Substring(at + "api/init=".Length), request);
                    }
                }
                context.Response.StatusCode = reply == null ? 404 : 200;
            }
            catch (JsonException)
            {
                context.Response.StatusCode = 400;
            }
            byte[] body = Encoding.UTF8.GetBytes(reply == null ? "" : reply.ToString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The answer to the request of that name, or null for a name the API doesn't have.
        /// </summary>
        private JObject Reply(string name, JObject request)
        {
            string email = (string)request["Email"] ?? "";
            string password = (string)request["Password"] ?? "";
            switch (name)
            {
                case "verify":
                    JObject licenseInfo = Refused();
                    if (revision > ((int?)request["AppRelease"] ?? 0))
                    {
                        licenseInfo["UpdateMsg"] = UpdateMessage();
                    }
                    if (notice != null)
                    {
                        licenseInfo["CustomMsg"] = notice;
                    }
                    return Answer(null, "NOT REGISTERED", "This licence server stand-in registers no licence.", licenseInfo);
                case "register":
                    return Answer(null, "FAILED", "The licence key was refused: this licence server stand-in registers no licence.", Refused());
                case "signup":
                    if (email == "" || password == "")
                    {
                        return Answer(null, "FAILED", "An email and a password are needed.", null);
                    }
                    string userName = (string)request["UserName"] ?? "";
                    if (!accounts.TryAdd(email, Tuple.Create(userName, password)))
                    {
                        return Answer(null, "FAILED", "An account with this email exists already.", null);
                    }
                    return Answer(userName, "SUCCESS", "Your account has been made.", Refused());
                case "login":
                    Tuple<string, string> account;
                    if (accounts.TryGetValue(email, out account) && account.Item2 == password)
                    {
                        return Answer(account.Item1, "SUCCESS", "Welcome back, " + account.Item1 + ".", null);
                    }
                    return Answer(null, "FAILED", "The email or the password is wrong.", null);
                case "checkupdate":
                    if (revision > ((int?)request["AppRevision"] ?? 0))
                    {
                        string update = UpdateMessage();
                        return Answer(null, "SUCCESS", update, new JObject { ["ProdId"] = revision, ["Remarks"] = update });
                    }
                    string current = "You have the latest build.";
                    return Answer(null, "NO UPDATE", current, new JObject { ["Remarks"] = current });
                case "feedback":
                    string feedType = (string)request["FeedType"];
                    string kind = feedType == "Issue" ? "problem report" : feedType == "Feature" ? "suggestion" : "enquiry";
                    return Answer(null, "SUCCESS", "Thank you for your " + kind + ".", null);
                default:
                    return null;
            }
        }

        private string UpdateMessage()
        {
            return "Revision " + revision + " is available.";
        }

        private static JObject Refused()
        {
            return new JObject
            {
                ["Registered"] = false,
                ["LicenseStatus"] = "Not Registered",
                ["Remarks"] = "This licence server stand-in registers no licence."
            };
        }

        private static JObject Answer(string data, string title, string msg, JObject licenseInfo)
        {
            return new JObject { ["data"] = data, ["title"] = title, ["msg"] = msg, ["LicenseInfo"] = licenseInfo };
        }
    }
}
