using System;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Threading;

namespace Grid_API.ServiceLayer
{
    /// <summary>
    /// The self-host that stands in for IIS: GridAPIService on the base address of App.config.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string baseAddress = ConfigurationManager.AppSettings["ServiceBaseAddress"];
            Open(baseAddress);
            Console.WriteLine("Grid API service listening on " + baseAddress);
            Thread.Sleep(Timeout.Infinite);
        }

        public static WebServiceHost Open(string baseAddress)
        {
            // The mail pickup folder of mailSettings, beside the program.
            SmtpSection smtp = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
            if (smtp != null && smtp.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
            {
                Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, smtp.SpecifiedPickupDirectory.PickupDirectoryLocation));
            }
            // The site's PDFs folder, which the flyer and invoice code write into (and link as ServiceURL/PDFs/...).
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDFs"));
            WebServiceHost host = new WebServiceHost(typeof(GridAPIService), new Uri(baseAddress));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IGridAPIService), new JsonWebHttpBinding(), "");
            endpoint.Behaviors.Add(new WrappedJsonBehavior());
            // One service object per request, as under IIS, so that responseCtx is the request's own context.
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.PerCall;
            host.Open();
            return host;
        }
    }
}
