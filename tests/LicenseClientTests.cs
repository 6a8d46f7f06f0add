using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using ApiStandIn;
using ObsaTra.Models;
using Xunit;

namespace ObsaTra.Tests
{
    /// <summary>
    /// Requests through LicenseClient as the program sends them, answered by the web API
    /// stand-in on a loopback port; the stand-in knows one revision more than the program's and
    /// has a notice.
    /// </summary>
    public class LicenseClientTests : IDisposable
    {
        private readonly ApiServer server;
        private readonly string address;

        public LicenseClientTests()
        {
            int port = FreePort();
            server = new ApiServer(port, AppsVariables.App_Revision + 1, "Spring offer");
            server.Start();
            // As the ApiServer setting holds it.
            address = "http://localhost:" + port + "/app/";
        }

        public void Dispose()
        {
            server.Stop();
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public async Task UpdateCheckOffersTheNewerRevision()
        {
            var appUpdate = new AppJson()
            {
                AppCode = AppsVariables.App_Code,
                AppBuild = AppsVariables.App_Build,
                AppRevision = AppsVariables.App_Revision
            };
            Response<object> resp = await LicenseClient.PostRequest(appUpdate, AppsVariables.ApiBase + "checkupdate", address);

            Assert.Contains("SUCCESS", resp.title);
            Assert.Equal(AppsVariables.App_Revision + 1, resp.LicenseInfo.ProdId);
            Assert.Contains((AppsVariables.App_Revision + 1).ToString(), resp.msg);
        }

        [Fact]
        public async Task LicenceCheckIsRefused()
        {
            var check = new Json()
            {
                Email = "user@converter.example",
                Password = "secret",
                AppId = AppsVariables.App_Id,
                AppCode = AppsVariables.App_Code,
                AppName = AppsVariables.App_Name,
                MachineId = "machine",
                AppRelease = AppsVariables.App_Revision
            };
            Response<object> resp = await LicenseClient.PostRequest(check, AppsVariables.ApiBase + "verify", address);

            // A refused verify comes back with the title "NOT REGISTERED", so only the absence of
            // Error is checked.
            Assert.DoesNotContain("Error", resp.title);
            Assert.False(resp.LicenseInfo.Registered);
            Assert.False(string.IsNullOrEmpty(resp.LicenseInfo.Remarks));
            // What the Alerts menu shows.
            Assert.Contains((AppsVariables.App_Revision + 1).ToString(), resp.LicenseInfo.UpdateMsg);
            Assert.Equal("Spring offer", resp.LicenseInfo.CustomMsg);
        }

        [Fact]
        public async Task FeedbackIsThanked()
        {
            var feed = new FeedJson()
            {
                AppCode = AppsVariables.App_Code,
                Name = "User",
                Email = "user@converter.example",
                FeedType = "Issue",
                Message = "The PDF is empty."
            };
            Response<object> resp = await LicenseClient.PostRequest(feed, AppsVariables.ApiBase + "feedback", address);

            // Feedback is thanked whatever FeedType holds; "Issue" changes only the wording of
            // msg.
            Assert.Contains("SUCCESS", resp.title);
        }

        [Fact]
        public async Task FailedRequestsComeBackAsErrors()
        {
            var appUpdate = new AppJson() { AppCode = AppsVariables.App_Code };

            // The server answers 404 to a name it doesn't have.
            Response<object> refused = await LicenseClient.PostRequest(appUpdate, AppsVariables.ApiBase + "nosuchname", address);
            // The test expects LicenseClient to turn a non-success status into a title containing
            // Error, an msg of "Error" and no LicenseInfo.
            Assert.Contains("Error", refused.title);
            Assert.Equal("Error", refused.msg);
            Assert.Null(refused.LicenseInfo);

            // Nothing listens at the address: the exception's message comes back in msg.
            string silent = "http://localhost:" + FreePort() + "/app/";
            Exception expected;
            using (var client = new HttpClient())
            {
                // The same POST through a plain HttpClient gives the exception whose Message
                // LicenseClient is expected to pass on in msg.
                expected = await Assert.ThrowsAnyAsync<Exception>(() => client.PostAsync(silent + AppsVariables.ApiBase + "checkupdate", new StringContent("{}")));
            }
            Response<object> unreached = await LicenseClient.PostRequest(appUpdate, AppsVariables.ApiBase + "checkupdate", silent);
            Assert.Contains("Error", unreached.title);
            Assert.Equal(expected.Message, unreached.msg);
            Assert.Null(unreached.LicenseInfo);
        }
    }
}
