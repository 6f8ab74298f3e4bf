// Stand-in of the CheckValidPlayer licence web service (SOAP, CheckValidPlayer.asmx). A licence
// server stand-in always refuses: every CheckValid is answered with 0. It logs what it was asked.
namespace SyvaLio
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;

    public static class LicenceService
    {
        private const string Reply = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
            + "<CheckValidResponse xmlns=\"http://tempuri.org/\"><CheckValidResult>0</CheckValidResult></CheckValidResponse></soap:Body></soap:Envelope>";

        public static void Main(string[] args)
        {
            Build(args, System.Console.Out).Run();
        }

        public static WebApplication Build(string[] args, TextWriter log)
        {
            WebApplication app = WebApplication.Create(args);
            app.MapPost("/websrv/CheckValidPlayer.asmx", async (HttpRequest request) =>
            {
                XDocument call = await XDocument.LoadAsync(request.Body, LoadOptions.None, default);
                XNamespace tempuri = "http://tempuri.org/";
                log.WriteLine("CheckValid path={0} comcode={1} -> 0", call.Descendants(tempuri + "path").FirstOrDefault()?.Value, call.Descendants(tempuri + "comcode").FirstOrDefault()?.Value);
                log.Flush();
                // Every POST to this path gets the same fixed envelope, whatever its action or
                // arguments.
                return Results.Content(Reply, "text/xml; charset=utf-8");
            });
            return app;
        }
    }
}
