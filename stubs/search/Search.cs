// Stand-in for the search site: no network here, so the program reaches this through http_proxy.
// Each page lists the lines of a listings file that hold every word of the query p.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace search
{
    class Search
    {
        static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : "8080";
            var file = args.Length > 1 ? args[1] : AppContext.BaseDirectory + "listings.txt";
            var listings = File.ReadAllLines(file);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on port " + port);
            while (true)
            {
                var context = listener.GetContext();
                var words = (context.Request.QueryString["p"] ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var page = "<html><head><title>Search</title></head><body>\n<div id=\"listadosContent\">\n";
                foreach (var listing in listings)
                {
                    var all = true;
                    foreach (var w in words)
                    {
                        if (!listing.Contains(w, StringComparison.OrdinalIgnoreCase))
                            all = false;
                    }
                    if (all)
                        page += "<li>" + WebUtility.HtmlEncode(listing) + "</li>\n";
                }
                page += "</div><nav id=\"paginado\">1</nav>\n</body></html>";
                var bytes = Encoding.UTF8.GetBytes(page);
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
