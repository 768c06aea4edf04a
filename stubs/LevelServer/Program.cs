// A stand-in for the game's level server: run with --urls http://127.0.0.1:PORT; it listens on loopback only.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;

public static class Program
{
    public static void Main(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        // Only the port of --urls is taken; the server binds 127.0.0.1
        Uri url = new Uri((builder.Configuration["urls"] ?? "http://127.0.0.1:5080").Split(';')[0].Replace("*", "localhost").Replace("+", "localhost"));
        builder.WebHost.UseUrls("http://127.0.0.1:" + url.Port);
        WebApplication app = builder.Build();
        LevelRoutes.Map(app);
        app.Run();
    }
}
