// Stand-in for the network time server that GetNetTime asks: a loopback HTTP server that answers
// "0=<unix time in ms>" from this machine's clock, the format GetNetTime parses.
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class TimeServer
{
    private static HttpListener listener;

    /// <summary>Starts the server on a free loopback port and returns the address to ask.</summary>
    public static string Start()
    {
        for (int port = 18000 + Environment.ProcessId % 1000; ; port++)
        {
            var l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            try
            {
                l.Start();
            }
            catch (HttpListenerException)
            {
                continue;
            }
            listener = l;
            new Thread(() => Serve(l)) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + port + "/cgi-bin/gts/time5a.pr?a=2";
        }
    }

    public static void Stop()
    {
        if (listener != null) listener.Close();
        listener = null;
    }

    private static void Serve(HttpListener l)
    {
        while (l.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = l.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            var body = Encoding.UTF8.GetBytes("0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            context.Response.ContentType = "text/plain";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
