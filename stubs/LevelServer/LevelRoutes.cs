// A stand-in for the game's level server: the three routes the game calls, levels kept in memory.
// The URLs' folder is a route parameter, so any folder serves the same levels.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

public static class LevelRoutes
{
    public const int MaxDataLength = 1000000, RecentCount = 20;

    record Level(int Id, string Name, string Author, int Difficulty, string Data);

    // Maps the routes onto the app, with a new empty store
    public static void Map(IEndpointRouteBuilder app)
    {
        var levels = new List<Level>();

        // POST name, author, difficulty, data: stores a new level and answers its id
        app.MapPost("/{folder}/push_level_data.php", async (HttpContext context) =>
        {
            IFormCollection form = await Form(context);
            string data = form?["data"].ToString() ?? "";
            if (form == null || !int.TryParse(form["difficulty"], out int difficulty) || data.Length == 0 || data.Length > MaxDataLength)
            {
                return Results.BadRequest();
            }
            lock (levels)
            {
                var level = new Level(levels.Count + 1, form["name"], form["author"], difficulty, data);
                levels.Add(level);
                return Results.Text(level.Id.ToString());
            }
        });

        // GET: the newest levels, newest first, four lines each: id, name, author, difficulty
        app.MapGet("/{folder}/get_recent.php", () =>
        {
            lock (levels)
            {
                IEnumerable<Level> recent = Enumerable.Reverse(levels).Take(RecentCount);
                return Results.Text(string.Join("\n", recent.Select(l => $"{l.Id}\n{l.Name}\n{l.Author}\n{l.Difficulty}")));
            }
        });

        // POST id: that level's data, or 404
        app.MapPost("/{folder}/get_json.php", async (HttpContext context) =>
        {
            IFormCollection form = await Form(context);
            lock (levels)
            {
                Level level = int.TryParse(form?["id"], out int id) ? levels.FirstOrDefault(l => l.Id == id) : null;
                return level == null ? Results.NotFound() : Results.Text(level.Data);
            }
        });
    }

    // The posted form, or null when the body is not one (or past the form reader's limits)
    static async Task<IFormCollection> Form(HttpContext context)
    {
        if (!context.Request.HasFormContentType) return null;
        try
        {
            return await context.Request.ReadFormAsync();
        }
        catch (System.IO.InvalidDataException)
        {
            return null;
        }
    }
}
