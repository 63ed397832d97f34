using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Brarolio.Helper;
using Grid_API.BusinessLayer;
using Grid_API.DTO;
using Stripe;
using Xunit;

namespace Grid_API.Tests
{
    // In the service collection: it reads the billing switch and sets the process's default proxy.
    [Collection("Service")]
    public class BusinessRuleTests
    {
        // WorkOrderAmountPaid is in cents here; a paid-up agent leaves no amount due.
        [Theory]
        [InlineData("5000", false, true, "125", "50", "100")]
        [InlineData("", false, false, "99", "0", "150")]
        [InlineData("5000", true, false, "99", "150", null)]
        public void PaymentInvoiceTemplateWorksOutPaidAndDue(string paidCents, bool agentPaid, bool defaultPackage, string package, string paid, string due)
        {
            WorkOrderViewDTO order = RuleData.Order(paidCents, defaultPackage);
            order.WorkorderInfo.IsAgentPayed = agentPaid;
            // The {logourl} check asserts that the template's logo placeholder was replaced.
            string html = new PaymentGateway().PrepareInvoiceTemplate(new CustomerDetailForMail { DisplayName = "Pat" }, order);
            Assert.Equal(package, RuleData.Amount(html, "Package :Basic"));
            Assert.Equal(paid, RuleData.Amount(html, "AMOUNT PAID"));
            // RuleData.Amount reads the amount shown after a marker. In the first row, 5000 cents
            // shows as 50 paid; in the third, with the agent paid, no amount is expected after
            // finalCharge (null).
            Assert.Equal(due, RuleData.Amount(html, "id='finalCharge'"));
            Assert.DoesNotContain("{logourl}", html);
        }

        [Fact]
        public void RefusedCardStopsTheShootPaymentAsGenericException()
        {
            // StripeStandIn.Pays is not set here, so the charge is declined. The test expects the
            // gateway to wrap the StripeException in a CustomApplicationException with the message
            // GenericException.
            var ex = Assert.Throws<CustomApplicationException>(() => new PaymentGateway().WorkOrderPaymentFromToken(
                new WorkOrder_Payment { WorkOrderTitle = "12 Oak St" }, "tok_1", "pat@example.com", "Pat"));
            Assert.Equal("GenericException", ex.Message);
            Assert.Equal("StripeCardError", Assert.IsType<StripeException>(ex.InnerException).StripeError.ErrorType);
        }

        // Any BrightMLS call fails here (https through a closed local proxy).
        [Fact]
        public void BrightMlsFailureLeavesNoKeyAndNoSuccess()
        {
            // Nothing answers on port 9 on loopback, so every https request fails at the proxy;
            // finally restores the old value so later tests see the environment unchanged.
            string old = Environment.GetEnvironmentVariable("https_proxy");
            Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:9");
            try
            {
                // resultOfupdate starts true, so the assertion shows that the failed
                // createListingTour sets it to false rather than leaving it as it was.
                var mls = new BrightMLSIntegration { resultOfupdate = true };
                // Each failure is expected to arrive wrapped in an AggregateException.
                Assert.Throws<AggregateException>(() => mls.createListingTour("L1", "http://tour.example/1"));
                Assert.False(mls.resultOfupdate);
                Assert.Throws<AggregateException>(() => mls.saveListingTour("L1", "http://tour.example/1"));
                Assert.Equal("NO KEY", mls.mkey);
            }
            finally { Environment.SetEnvironmentVariable("https_proxy", old); }
        }

        /// <summary>
        /// Every row expects a 400. The not-permitted text comes back unchanged, and a check answer
        /// without the showcase marker used in the next test gives NOT_SHOWCASE.
        /// </summary>
        [Theory]
        [InlineData("", "Springfield", "", "INVALID_PARAMETERS")]
        [InlineData("M1", "", "", "INVALID_ADDRESS_FORMAT")]
        [InlineData("M1", "Springfield", "ADDRESS information not valid", "INVALID_ADDRESS_FORMAT")]
        [InlineData("M1", "Springfield", "Provided URL is not permitted. Please contact Customer Support.", "Provided URL is not permitted. Please contact Customer Support.")]
        [InlineData("M1", "Springfield", "<r>listed</r>", "NOT_SHOWCASE")]
        public void RealtorAnswersEachCheckOutcome(string mlsId, string city, string checkAnswer, string expected)
        {
            using (var realtor = new FakeUpstream(checkAnswer))
            {
                var reply = realtor.Run(() => new RealtorIntegration().processURL(mlsId, "http://tour.example/1", Address(city)));
                Assert.Equal("400", reply.RCode);
                Assert.Equal(expected, reply.RData);
            }
        }

        [Fact]
        public void RealtorShowcaseSubmitsTheTourAndResubmitsAsAnEdit()
        {
            // The three answers are served in order: the check finds a showcase listing, the
            // submit is refused with an order number, and the edit carrying that number succeeds.
            using (var realtor = new FakeUpstream("<r>REALTOR.com-Showcase</r>", "Please use edit (order number 12345678) instead", "<r>done</r>"))
            {
                var reply = realtor.Run(() => new RealtorIntegration().processURL("M1", "http://virtualtours.example/t/1", Address("Springfield")));
                Assert.Equal("200", reply.RCode);
                Assert.Equal("SHOWCASE: <r>done</r>", reply.RData);
                // Request bodies arrive URL-encoded, so they are unescaped before matching.
                List<string> sent = realtor.Requests.Select(Uri.UnescapeDataString).ToList();
                Assert.Equal(3, sent.Count);
                Assert.Contains("action=Check", sent[0]);
                Assert.Contains("<STREET1>12 Oak &amp; Elm St</STREET1>", sent[0]);
                Assert.Contains("<ID1 VALUE=\"M1\" TYPE=\"MLSID\"/>", sent[0]);
                Assert.Contains("<TOUR_URL>http://www.virtualtours.example/t/1</TOUR_URL>", sent[0]);
                Assert.Contains("action=Submit", sent[1]);
                Assert.Contains("<ORDERNUM>12345678</ORDERNUM>", sent[2]);
            }
        }

        static AddressDTO Address(string city)
        {
            // The & and the ", Unit 4" part of the address exercise the escaping and the cut that
            // the showcase test checks.
            return new AddressDTO { AddressLine1 = "12 Oak & Elm St, Unit 4", City = city, State = "ST", PostalCode = "00000" };
        }

        // Stands in for the Realtor server as the HTTP proxy of WebRequest: records each request
        // body and answers the given texts in turn.
        sealed class FakeUpstream : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which Run reads back from LocalEndpoint.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            readonly Queue<string> answers;
            public readonly List<string> Requests = new List<string>();

            public FakeUpstream(params string[] answers)
            {
                this.answers = new Queue<string>(answers);
                listener.Start();
                Task.Run(() => Serve());
            }

            /// <summary>
            /// Swaps the process-wide default proxy only while call runs and restores it even if
            /// call throws. The true argument bypasses the proxy for local addresses only.
            /// </summary>
            public T Run<T>(Func<T> call)
            {
                IWebProxy old = WebRequest.DefaultWebProxy;
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port, true);
                try { return call(); }
                finally { WebRequest.DefaultWebProxy = old; }
            }

            void Serve()
            {
                try
                {
                    while (true)
                    {
                        // One request per connection: the reply says Connection: close, so the
                        // client opens a new connection for the next request.
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            NetworkStream stream = client.GetStream();
                            var reader = new StreamReader(stream, Encoding.ASCII);
                            string line;
                            int length = 0;
                            // Headers run up to the first empty line. "Content-Length:" is 15
                            // characters long, and int.Parse accepts the space left after it.
                            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15));
                            var body = new char[length];
                            // The reader has already buffered part of the stream past the headers,
                            // so the body must be read through the reader and not the stream.
                            for (int read = 0; read < length;) read += reader.Read(body, read, length - read);
                            Requests.Add(new string(body));
                            // Answers are used in order; once they run out, each reply has an
                            // empty body.
                            string answer = answers.Count > 0 ? answers.Dequeue() : "";
                            byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + Encoding.UTF8.GetByteCount(answer) + "\r\nConnection: close\r\n\r\n" + answer);
                            stream.Write(reply, 0, reply.Length);
                        }
                    }
                }
                catch (Exception) { }   // the listener was stopped
            }

            /// <summary>
            /// Stopping the listener makes AcceptTcpClient throw, which ends Serve.
            /// </summary>
            public void Dispose() { listener.Stop(); }
        }
    }
}
