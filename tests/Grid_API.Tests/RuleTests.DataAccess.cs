using System;
using System.Collections.Generic;
using System.IO;
using Grid_API.DataAccessLayer;
using Grid_API.DTO;
using Xunit;

namespace Grid_API.Tests
{
    public class DataAccessRuleTests
    {
        [Theory]
        [InlineData("0", "None", "None")]
        [InlineData("4", "Video", "Drone")]
        [InlineData("9", "2D", "2D Floorplans")]
        [InlineData("12", "", "12")]   // unknown code: no content type, product name echoes the code
        public void ProductTypeCodesMapToContentTypeAndName(string code, string content, string name)
        {
            var dal = new Grid_APIDataAccessLayer();
            Assert.Equal(content, dal.FetchContentTypes(code));
            Assert.Equal(name, dal.FetchProductNameTypes(code));
        }

        [Theory]
        [InlineData("1", "2020-01-01 17:30:00")]   // photo: 24 hours, across the year end
        [InlineData("8", "2020-01-02 17:30:00")]   // Zillow 3D: 48 hours
        [InlineData("0", "2019-12-31 17:30:00")]
        [InlineData("10", "")]
        public void EditorEndDateAddsTheProductTypesEditingTime(string code, string expected)
        {
            Assert.Equal(expected, new Grid_APIDataAccessLayer().CalculateEditorEndDate("2019-12-31", "17:30", code));
        }

        [Fact]
        public void EditorEndDateRejectsAnUnreadableDate()
        {
            Assert.Throws<FormatException>(() => new Grid_APIDataAccessLayer().CalculateEditorEndDate("31st", "17:30", "10"));
        }

        // Agent payments are in dollars here; the balance takes off agent and corporate payments.
        [Theory]
        [InlineData("50", "20", false, true, "125", "50", "80")]    // default package: price less add-ons
        [InlineData("50", "", true, false, "99", "50", "95")]       // online: $5 taken off the balance
        [InlineData("", "20", false, false, "99", "0", "130")]
        [InlineData("150", "20", false, false, "99", "150", "0")]   // fully paid: no corporate subtraction
        public void InvoiceTemplateWorksOutTheBalance(string agentPaid, string corpPaid, bool online, bool defaultPackage, string package, string agentRow, string balance)
        {
            WorkOrderViewDTO order = RuleData.Order(agentPaid, defaultPackage);
            order.WorkorderInfo.CorporateAmountPaid = corpPaid;
            order.WorkOrderObj.IsOnline = online;
            string html = new InvoiceGenerator().PrepareInvoiceTemplate(new CustomerDetailForMail { DisplayName = "Pat" }, order);
            Assert.Equal(package, RuleData.Amount(html, "Package :Basic"));
            Assert.Equal(agentRow, RuleData.Amount(html, "AGENT AMOUNT PAID"));
            Assert.Equal(online, html.Contains("ONLINE ORDER DISCOUNT"));
            Assert.Equal(balance, RuleData.Amount(html, "BALANCE DUE"));
        }

        // The agreement PDF is written only after the request is stored; no database here.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]   // malformed user id: fails before the database is asked
        public void AmbassadorRequestThatIsNotStoredWritesNoAgreement(bool wellFormedId)
        {
            string id = (wellFormedId ? "" : "x") + Guid.NewGuid().ToString("N");
            var reply = new Grid_APIDataAccessLayer().RequestForBrandAmbassador(id, "Pat Lee", "1", "pat@example.com", "AGENT");
            Assert.Equal(0, reply.Status);
            Assert.Equal("error", reply.RCode);
            string pdfs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFs");
            Assert.False(Directory.Exists(pdfs) && Directory.GetFiles(pdfs, "*" + id + "*").Length > 0);
        }
        // The flyer code writes into "PDFs\\" after the base directory, the site's PDFs folder; no database is asked.
        [Fact]
        public void DigitalFlyerIsWrittenAsPdfAndItsQrImageRemoved()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory + "PDFs";
            Directory.CreateDirectory(folder);
            var reply = new Grid_API.BusinessLayer.Grid_APIBusinessLayer().ExportDigitalFlyerPDF("<h1>Open House 12 Oak St</h1><img src='{qrcode}'/>", "https://agent.example/listing/1");
            Assert.Equal("Success", reply.RCode);
            string pdf = File.ReadAllText(Path.Combine(folder, reply.RData));
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("Open House 12 Oak St", pdf);
            Assert.Empty(Directory.GetFiles(folder, "qrcode_*"));
        }
    }

    static class RuleData
    {
        // A $150 shoot: package "Basic" ($99) and one $25 add-on.
        public static WorkOrderViewDTO Order(string paid, bool defaultPackage)
        {
            return new WorkOrderViewDTO
            {
                FirmName = "Firm",
                PackageObj = new AreaPackageDTO { PackageName = "Basic", Price = "99", IsDefault = defaultPackage },
                ProductList = new List<ProductDTO> { new ProductDTO { ProductName = "Drone", ProductPrice = "25" } },
                WorkorderInfo = new WorkOrderBasicInfo { StartDate = "2020-03-04", WorkOrderName = "12 Oak St", WorkOrderIdentity = "WO-1" },
                WorkOrderObj = new WorkOrderDTO { WorkOrderPrice = "150", WorkOrderAmountPaid = paid, AddresObj = new AddressDTO { Address = "12 Oak St" } }
            };
        }

        // The first dollar amount after the label, or null when the label is absent.
        public static string Amount(string html, string label)
        {
            int at = html.IndexOf(label, StringComparison.Ordinal);
            if (at < 0) return null;
            int dollar = html.IndexOf('$', at) + 1;
            return html.Substring(dollar, html.IndexOf('<', dollar) - dollar);
        }
    }
}
