using System;
using Grid_API.DTO;

namespace Grid_API.DataAccessLayer
{
    /// <summary>
    /// Holds no state, so each call builds a new document from its two arguments alone.
    /// </summary>
    public class InvoiceGenerator
    {
        /// <summary>
        /// Returns the converted result, or null if creating the helper or converting fails;
        /// callers must be ready for null.
        /// </summary>
        public string PrepareInvoicePDF(CustomerDetailForMail cusData, WorkOrderViewDTO workOrderObj)
        {
            // Opens the page shell; the template fragment and the closing body and html tags are
            // appended after it.
            string invoiceHTMLData = "<html xmlns='http://www.w3.org/1999/xhtml'><head>" +
            "<meta name='viewport' content='width=device-width, initial-scale=1.0'>" +
            "<title>ArtistPortal</title>" +
            "</head>" +
            "<body style='margin: 0; font-family: 'Roboto', sans-serif; font-size: 14px; line-height: 1.42857143; color: #333; background-color: #fff; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>";


            // This call sits outside the try block, so a missing setting or a price that will not
            // parse is thrown to the caller rather than logged and turned into null.
            string invoice = PrepareInvoiceTemplate(cusData, workOrderObj);
            invoiceHTMLData += invoice;

            invoiceHTMLData += "</body></html>";
            try
            {
                Grid_APIDataAccessLayer htmlPdfHelper = new Grid_APIDataAccessLayer();
                // invoiceHTMLData is passed by ref, so the helper may reassign it; the work order
                // name is sent as the second argument.
                return htmlPdfHelper.ConvertHtmlContentToPdf(ref invoiceHTMLData, workOrderObj.WorkorderInfo.WorkOrderName);
            }
            catch (Exception ex)
            {
                // Only failures from building the helper or from the conversion call reach this
                // handler.
                Brarolio.Helper.LogHelper.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns only the inner invoice div, not a complete page, and appends rows in a fixed
        /// order: package, add-ons, Amount Due, corporate paid, agent paid, online discount, then
        /// Balance Due.
        /// </summary>
        public string PrepareInvoiceTemplate(CustomerDetailForMail cusData, WorkOrderViewDTO workOrderObj)
        {
            // Needs the webUrl app setting to exist; a missing key throws here before any HTML is
            // built, since ToString is called on the result.
            var webURL = System.Configuration.ConfigurationManager.AppSettings["webUrl"].ToString();
            // An empty or null corporate amount becomes "0", so later arithmetic and the corporate
            // row always have a number to work with.
            string CorpAmount = workOrderObj.WorkorderInfo.CorporateAmountPaid;
            if (string.IsNullOrEmpty(CorpAmount))
                CorpAmount = "0";


            // Both dates use the MM-dd-yyyy pattern, so the date 3 April prints as 04-03-yyyy
            // whatever the culture.
            string TodaysDate = Convert.ToDateTime(DateTime.Today).Date.ToString("MM-dd-yyyy");
            // If StartDate is null, Convert.ToDateTime returns DateTime.MinValue, which prints as
            // 01-01-0001.
            string SheduleDate = Convert.ToDateTime(workOrderObj.WorkorderInfo.StartDate).Date.ToString("MM-dd-yyyy");

            // Stays "0" unless the balance check further down replaces it.
            string finalCharge = "0";
            // Opens the outer wrapper divs and the line-item table; its tbody, table and both divs
            // stay open until the closing tags are appended at the end.
            string body = "<div class='profile_wrapper' style='padding-bottom:20px; width: 950px; height: auto; margin: 10px auto; min-height: 80vh; background: #fff; border: 3px solid #05689E; border-radius: 5px;  -webkit-box-shadow: 2px 2px 5px 0px rgba(0,0,0,0.6); 2px 5px 0px rgba(0,0,0,0.6); box-shadow: 2px 2px 5px 0px rgba(0,0,0,0.6); -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                "<div style='margin-right:0; margin-left:0; padding-left:10px; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                "<h1 style='text-align: center; font-size: 36px; margin-top: 20px; margin-bottom: 10px; font-family: inherit; font-weight: 500; line-height: 1.1; color: inherit;'><img src='" + webURL + "/images/artistportal_mailer_logo_blue.png'/></h1>" +
                "<div style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box; width: 66.66666667%; float: left; position: relative; min-height: 1px; padding-right: 15px; padding-left: 15px; text-align: right;'><div style='text-align:left'><h4>From : Example Company, Inc., 100 Sample Street, Springfield ST, 00000 </h4></div></div>" +
                "<div style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box; width: 33.33333333%; float: left; position: relative; min-height: 1px; padding-right: 15px; padding-left: 15px;'>" +
                "<h2 class='text-right' style='text-align: right; font-size: 30px; margin-top: 20px; margin-bottom: 10px; font-family: inherit; font-weight: 500; line-height: 1.1; color: inherit; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>Invoice</h2>" +
                "<table style='width:98%; margin:0 auto; text-align:center; min-height: .01%; overflow-x: auto; border: 1px solid #ddd; max-width: 100%; background-color: transparent; border-spacing: 0; border-collapse: collapse;'>" +
                "<tbody><tr style='background-color: #f9f9f9; color:#000; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>DATE</td><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>INVOICE#</td></tr>" +
                "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>" + TodaysDate + "</td><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>" + HtmlText(workOrderObj.WorkorderInfo.WorkOrderIdentity) + "</td></tr>" +
                "<tr style='background-color: #f9f9f9; color:#000; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>TERMS</td><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Schedule Date</td></tr>" +
                "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Due on receipt</td><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>" + SheduleDate + "</td></tr>" +
                "</tbody></table>" +
                "</div><div style='clear:both'></div><hr style='border:none; margin-top:30px; margin-bottom:30px; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'/>" +

                "<div style='width: 33.33333333%; float: left; position: relative; min-height: 1px; padding-right: 15px; padding-left: 15px; text-align:left;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                    "<table style=' margin: 5px; text-align:center; min-height: .01%; overflow-x: auto; border: 1px solid #ddd; max-width: 100%; background-color: transparent; border-spacing: 0; border-collapse: collapse;'>" +
                    "<tbody><tr style='background-color: #f9f9f9; color:#000; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>BILL TO</td></tr>" +
                    "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>" + HtmlText(cusData.DisplayName) + "</td></tr>" +
                    "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'><b>Property Address: </b> " + HtmlText(workOrderObj.WorkOrderObj.AddresObj.Address)+ "</td></tr>" +
                    "</tbody></table></div><div style='width: 33.33333333%; float: right; position: relative; min-height: 1px; padding-right: 15px; padding-left: 15px; text-align:center; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                    "<table style='width:98%; margin:0 auto; text-align:center; min-height: .01%; overflow-x: auto; border: 1px solid #ddd; max-width: 100%; background-color: transparent; border-spacing: 0; border-collapse: collapse;'>" +
                    "<tbody><tr style='background-color: #f9f9f9; color:#000; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>AMOUNT DUE</td><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>ENCLOSED</td></tr>" +
                    "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$"+ HtmlText(workOrderObj.WorkOrderObj.WorkOrderPrice) + "</td><td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td></tr>" +
                    "</tbody></table></div><div style='clear:both'></div>"+
                    "<table style='width:98%; margin:0 auto; text-align:center; min-height: .01%; overflow-x: auto; border: 1px solid #ddd; max-width: 100%; background-color: transparent; border-spacing: 0; border-collapse: collapse;'><thead><tr style='background:#05689e; color:#fff; -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>"+
                        "<th style='text-align:left; border-top: 0; border-bottom-width: 2px; border: 1px solid #ddd; vertical-align: bottom; padding: 8px; line-height: 1.42857143;'>Package</th>" +
                        "<th style='border-top: 0; border-bottom-width: 2px; border: 1px solid #ddd; vertical-align: bottom; padding: 8px; line-height: 1.42857143;'>Quantity</th>" +
                        "<th style='border-top: 0; border-bottom-width: 2px; border: 1px solid #ddd; vertical-align: bottom; padding: 8px; line-height: 1.42857143;'>Unit Price</th>" +
                        "<th style='border-top: 0; border-bottom-width: 2px; border: 1px solid #ddd; vertical-align: bottom; padding: 8px; line-height: 1.42857143;'>Total $</th>" +
                        "</tr></thead>"+
                        "<tbody>";

            // Add-on rows are built first because a default package's price depends on their
            // total, but they are appended only after the package row.
            string productbody = "";
            // Running sum kept as text and reparsed on each pass; add-ons priced 20 and 30 give
            // "50".
            string PrdTotal = "0";
            // A null or empty list leaves productbody empty and PrdTotal "0", so a default package
            // then takes the whole order price.
            if (workOrderObj.ProductList != null && workOrderObj.ProductList.Count > 0)
            {
                for (int i = 0; i < workOrderObj.ProductList.Count; i++)
                {
                    // Each add-on is shown as quantity 1, with its price used as both unit price
                    // and line total.
                    string tmpbody = "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Add-on :" + HtmlText(workOrderObj.ProductList[i].ProductName)+"</td>" +
                                "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>1</td>" +
                                "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$"+ HtmlText(workOrderObj.ProductList[i].ProductPrice)+"</td>" +
                                "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$"+ HtmlText(workOrderObj.ProductList[i].ProductPrice)+"</td></tr>";

                    // A null ProductPrice adds 0; text that does not parse as a number throws
                    // FormatException.
                    PrdTotal = (Convert.ToDouble(PrdTotal) + Convert.ToDouble(workOrderObj.ProductList[i].ProductPrice)).ToString();
                    productbody += tmpbody;
                }
            }

            // With no package object, no package row is written and only add-on rows follow the
            // header.
            if (workOrderObj.PackageObj != null)
            {
                // A default package has no price of its own in this code, so it is derived; a
                // non-default one shows its stored Price.
                if(workOrderObj.PackageObj.IsDefault)
                {
                    // Package price is whatever is left of the order price after add-ons, for
                    // example 150 minus 50 gives 100; it is formatted as a double, so 100.50
                    // prints as 100.5.
                    double PackagePrice = Convert.ToDouble(workOrderObj.WorkOrderObj.WorkOrderPrice)-Convert.ToDouble(PrdTotal);
                    string tmpbody = "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Package :" + HtmlText(workOrderObj.PackageObj.PackageName) + "</td>" +
                             "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>1</td>" +
                             "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + PackagePrice + "</td>" +
                             "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + PackagePrice + "</td></tr>";
                    body += tmpbody;
                }
                else
                {
                    // The stored price is shown as given, with no arithmetic, so its text appears
                    // exactly as stored.
                    string tmpbody = "<tr style='-webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'><td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Package :" + HtmlText(workOrderObj.PackageObj.PackageName) + "</td>" +
                             "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>1</td>" +
                             "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + HtmlText(workOrderObj.PackageObj.Price) + "</td>" +
                             "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>$" + HtmlText(workOrderObj.PackageObj.Price) + "</td></tr>";
                    body += tmpbody;
                }
            }

            // Appending here puts the add-on rows below the package row, even though they were
            // built earlier.
            if (workOrderObj.ProductList != null && workOrderObj.ProductList.Count > 0)
            {
                body += productbody ;
            }

            // Amount Due shows the order price as a double, so "150.00" displays as $150.
            double Price = Convert.ToDouble(workOrderObj.WorkOrderObj.WorkOrderPrice);

            string amt = "<tr style='background:#05689e; color:#fff;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                    "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>Amount Due</td>" +
                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;' ><span>$" + Price + "</span></td></tr>";
            body += amt;


            // Since CorpAmount was set to "0" when empty, this row appears on every invoice,
            // showing $0 when no corporate payment exists.
            if (!string.IsNullOrEmpty(CorpAmount))
            {
                string corp_amt = "<tr style='background:#fff; color:#000;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                    "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>CORPORATE AMOUNT PAID</td>" +
                    "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;' ><span>$" + HtmlText(CorpAmount) + "</span></td></tr>";
                body += corp_amt;
            }

            // FinalPrice is taken from the agent payment here. For an online order, the $5
            // discount is subtracted from it further down.
            string AgentAmount = workOrderObj.WorkOrderObj.WorkOrderAmountPaid;
            // Starts as the balance before the online discount and corporate payment are
            // subtracted.
            string FinalPrice = "";
            // An agent payment reduces the balance: price 200 with 50 paid gives "150".
            if (!string.IsNullOrEmpty(AgentAmount))
            {
                FinalPrice = (Convert.ToDouble(workOrderObj.WorkOrderObj.WorkOrderPrice) - Convert.ToDouble(AgentAmount)).ToString();
                // Round-trips the paid amount through double so "50.00" prints as 50.
                AgentAmount = Convert.ToDouble(AgentAmount).ToString();
            }
            else
            {
                // With no agent payment, the raw price text is carried over unchanged and the
                // agent row shows 0.
                FinalPrice = workOrderObj.WorkOrderObj.WorkOrderPrice;
                AgentAmount = "0";
            }
    

            string onlineamt = "";
            
            // The discount row is built only for online orders; other invoices get an empty string
            // here and no row.
            if(workOrderObj.WorkOrderObj.IsOnline)
            {
                // When the order is online, 5 is taken off the balance. For example, a balance
                // of 100 becomes 95.
                FinalPrice = System.Convert.ToString(System.Convert.ToDouble(FinalPrice) - 5);
                onlineamt = "<tr style='background:#fff; color:#000;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                       "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>ONLINE ORDER DISCOUNT</td>" +
                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;' ><span>$5</span></td></tr>";
            }

            string aa_amt = "<tr style='background:#fff; color:#000;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                       "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>AGENT AMOUNT PAID</td>" +
                       "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;' ><span>$" + AgentAmount + "</span></td></tr>";

            // The agent row is always written, with the discount row after it when present.
            body += aa_amt + onlineamt;
            // The check compares text, so only the exact string "0" skips it; with price 200 and
            // 200 paid the result is "0", the corporate amount is not subtracted, and Balance Due
            // shows $0.
            if (FinalPrice != "" && FinalPrice !="0" )
            {
                // Always true here, so for price 200, 50 paid, online and 20 corporate, the
                // balance goes 150, 145, then 125.
                if (!string.IsNullOrEmpty(CorpAmount))
                {
                    double corpamt = Convert.ToDouble(CorpAmount);
                    FinalPrice = Convert.ToString(Convert.ToDouble(FinalPrice) - corpamt);
                }
                // Stored as the double's text, so 125.5 prints as $125.5.
                finalCharge = FinalPrice;
            }
            string finalamt = "<tr style='background:#05689e; color:#fff;  -webkit-box-sizing: border-box; -moz-box-sizing: border-box; box-sizing: border-box;'>" +
                        "<td style='text-align:left; border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                        "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'></td>" +
                        "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;'>BALANCE DUE</td>" +
                        "<td style='border: 1px solid #ddd; padding: 8px; line-height: 1.42857143; vertical-align: top;' ><span id='finalCharge'>$" + finalCharge + "</span></td></tr>";
            // The id on the span gives the balance cell a fixed identifier in the markup.
            body += finalamt;

            // Closes the tbody and table opened at the end of the header string and the two
            // wrapper divs opened at its start.
            body += "</tbody></table></div></div>";

            // The result has no html or body tags; PrepareInvoicePDF adds them.
            return body;
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, and HtmlEncode escapes characters such
        /// as &lt; and &amp;, so a name like "A&amp;B" shows as text rather than breaking the
        /// markup.
        /// </summary>
        private static string HtmlText(object value)
        {
            return System.Net.WebUtility.HtmlEncode(Convert.ToString(value));
        }
    }
}
