using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Configuration;
using System.Net.Sockets;
using System.ServiceModel.Web;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Grid_API.Tests
{
    public class HttpReply
    {
        public int Status;
        public string Body;
        /// <summary>
        /// Body is parsed again on each access, and the parse throws if the body is not JSON.
        /// </summary>
        public JToken Json { get { return JToken.Parse(Body); } }
    }

    /// <summary>Starts the service the way its Main does, on 127.0.0.1 and a free port, once for the tests that use it.</summary>
    public class ServiceFixture : IDisposable
    {
        readonly WebServiceHost host;

        public string BaseAddress { get; }
        public string PickupFolder { get; }
        public FakeSqlServer Sql { get; }

        public ServiceFixture()
        {
            string dataSource = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["GridConnection"].ConnectionString).DataSource;
            // Example: a data source of "localhost,14330" gives port 14330, while a plain
            // "localhost" falls back to SQL Server's default port of 1433.
            Sql = new FakeSqlServer(dataSource.Contains(",") ? int.Parse(dataSource.Substring(dataSource.IndexOf(',') + 1)) : 1433);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Binding to port 0 lets the OS choose a free port. The listener is stopped before the
            // host opens so that the host can take the port itself.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseAddress = "http://127.0.0.1:" + port + "/GridService.svc/";
            host = Grid_API.ServiceLayer.Program.Open(BaseAddress);
            var smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            // If the configured pickup location is absolute, Path.Combine returns it unchanged; a
            // relative location is placed under the test's base directory.
            PickupFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, smtp.SpecifiedPickupDirectory.PickupDirectoryLocation);
        }

        public HttpReply Post(string operation, string json)
        {
            return Send("POST", operation, json);
        }

        public HttpReply Put(string operation, string json)
        {
            return Send("PUT", operation, json);
        }

        public HttpReply Get(string pathAndQuery)
        {
            return Send("GET", pathAndQuery, null);
        }

        HttpReply Send(string method, string path, string json)
        {
            var request = (HttpWebRequest)WebRequest.Create(BaseAddress + path);
            request.Method = method;
            request.Timeout = 60000;
            if (json != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(json);
                request.ContentType = "application/json";
                using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return new HttpReply { Status = (int)response.StatusCode, Body = reader.ReadToEnd() };
        }

        public void Dispose()
        {
            // The host is closed before the SQL listener so that no request is still reaching the
            // listener while it shuts down.
            host.Close();
            Sql.Dispose();
            SqlConnection.ClearAllPools();   // their connections to the stand-in are closed
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture> { }
}
