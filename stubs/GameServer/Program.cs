// Stand-in for the game's HTTP server (not rebuilt): see README.md.
public static class Program
{
    public static void Main(string[] args) => GameServerHost.Build(args).Run();
}

public static class GameServerHost
{
    // Starts a server with its own fresh state; the caller stops it with StopAsync.
    public static WebApplication Start(string url = "http://127.0.0.1:3001")
    {
        WebApplication app = Build([], url);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    // With no url given, --urls (or ASPNETCORE_URLS) is used, else 127.0.0.1:3001.
    public static WebApplication Build(string[] args, string? url = null)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls(url ?? builder.Configuration["urls"] ?? "http://127.0.0.1:3001");
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        WebApplication app = builder.Build();
        GameServer.Map(app, new GameServer(Path.Combine(AppContext.BaseDirectory, "SongsList.json")));
        return app;
    }
}
