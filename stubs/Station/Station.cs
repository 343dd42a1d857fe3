// Stand-in for the station's server, which can't be had here: on 127.0.0.1 it serves the app's
// config (made-up values), the stream as an endless, paced flow of silent audio (16-bit PCM WAV)
// and the now-playing JSON. Usage: Station <port>
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class Station
{
    static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine($"station on http://127.0.0.1:{args[0]}/mobile/config.php");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context, $"http://127.0.0.1:{port}"));
            }
        });
        return listener;
    }

    static async Task Serve(HttpListenerContext context, string self)
    {
        var response = context.Response;
        try
        {
            switch (context.Request.Url.AbsolutePath)
            {
                case "/mobile/config.php":
                    Json(response, "{\"name\":\"PrideNor Radio\",\"stream\":\"" + self + "/stream\",\"datastream\":\"" + self + "/nowplaying\","
                        + "\"sharemessage\":\"Escucha PrideNor Radio en https://radio.example\",\"fondo\":\"#9F0C4B\",\"web\":\"https://radio.example\","
                        + "\"facebook\":\"https://facebook.example/pridenor\",\"twitter\":\"https://twitter.example/pridenor\","
                        + "\"instagram\":\"https://instagram.example/pridenor\",\"user_facebook\":\"pridenor.fb\",\"user_twitter\":\"pridenor_tw\","
                        + "\"telefono\":\"+570000000000\",\"whatsapp\":\"570000000001\",\"email\":\"contacto@radio.example\"}");
                    break;
                case "/nowplaying":
                    Json(response, "{\"data\":[{\"title\":\"En vivo\",\"track\":{\"artist\":\"Artista\",\"title\":\"Canción\",\"imageurl\":\"" + self + "/cover.png\"}}]}");
                    break;
                case "/stream":
                    response.ContentType = "audio/wav";
                    response.SendChunked = true;
                    // A WAV header of unknown length: 8 kHz, mono, 16-bit; zero samples are silence.
                    var header = new byte[] { 82, 73, 70, 70, 255, 255, 255, 255, 87, 65, 86, 69, 102, 109, 116, 32, 16, 0, 0, 0, 1, 0, 1, 0,
                        64, 31, 0, 0, 128, 62, 0, 0, 2, 0, 16, 0, 100, 97, 116, 97, 255, 255, 255, 255 };
                    await response.OutputStream.WriteAsync(header, 0, header.Length);
                    var silence = new byte[1600];
                    while (true)
                    {
                        await response.OutputStream.WriteAsync(silence, 0, silence.Length);
                        await Task.Delay(100);
                    }
                default:
                    response.StatusCode = 404;
                    break;
            }
            response.Close();
        }
        catch (Exception)
        {
            response.Abort();
        }
    }

    static void Json(HttpListenerResponse response, string json)
    {
        var body = Encoding.UTF8.GetBytes(json);
        response.ContentType = "application/json; charset=utf-8";
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
    }
}
