// A stand-in for the articles site, which can't be reached from here. It serves each member's
// articles page on localhost, at the address of the app's App.config, as ArticlesSummary reads
// it. A member's articles come from members/<member ID>.txt, read again on every request:
// one article a line, id|title|last updated (yyyy-MM-dd)|page views|rating|votes.
using System.Globalization;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

string members = Path.Combine(SourceFolder(), "members");
HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://localhost:5080/");
listener.Start();
Console.WriteLine("Stand-in articles site: http://localhost:5080/Articles/Member?id=<member ID>, data in " + members);
while (true)
{
    HttpListenerContext context = listener.GetContext();
    string id = context.Request.QueryString["id"] ?? "";
    string file = Path.Combine(members, id + ".txt");
    StringBuilder page = new StringBuilder("<html><body>\n");
    foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
    {
        if (line.Trim() == "" || line.StartsWith("#"))
        {
            continue;
        }
        string[] fields = line.Split('|');
        double rating = double.Parse(fields[4], CultureInfo.InvariantCulture);
        int votes = int.Parse(fields[5], CultureInfo.InvariantCulture);
        // The site's popularity is rating times log10(votes).
        page.AppendFormat(CultureInfo.InvariantCulture,
            "<div class=\"article\"><a href=\"/Articles/{0}/article\">{1}</a>\n<span>Updated: {2:d MMM yyyy}</span> <span>Views: {3:N0}</span> " +
            "<span>Rating: {4:0.00}/5</span> <span>Votes: {5}</span> <span>Popularity: {6:0.00}</span></div>\n",
            fields[0], WebUtility.HtmlEncode(fields[1]), DateTime.ParseExact(fields[2], "yyyy-MM-dd", CultureInfo.InvariantCulture),
            int.Parse(fields[3], CultureInfo.InvariantCulture), rating, votes, votes > 0 ? rating * Math.Log10(votes) : 0);
    }
    byte[] body = Encoding.UTF8.GetBytes(page.Append("</body></html>\n").ToString());
    context.Response.StatusCode = context.Request.Url!.AbsolutePath == "/Articles/Member" ? 200 : 404;
    context.Response.ContentType = "text/html; charset=utf-8";
    context.Response.OutputStream.Write(body, 0, body.Length);
    context.Response.Close();
}

static string SourceFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path)!;
