// Jobs 11 and 12 through the Submission and Online Levels Hub scenes, then OnlineLevelsHub's and Submission's
// rules, against the level server stand-in started here on a free loopback port
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's routes in this process; a test may can the answer of one URL (status 0 drops the connection)
public sealed class OnlineServer : System.IDisposable
{
    /// <summary>
    /// Shared by the server's middleware and every test, and keyed by the last segment of the
    /// request path only, so a canned "get_json.php" answers that file name under any directory;
    /// each test's constructor clears it, so an answer never outlives the test that set it.
    /// </summary>
    public static readonly Dictionary<string, (int status, string body)> Canned = new();
    readonly WebApplication app;

    public OnlineServer()
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        // Port 0 lets the operating system choose a free port; once the app has started, app.Urls
        // holds the address it actually bound, which is what the proxy below is pointed at.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        app = builder.Build();
        // Registered before LevelRoutes.Map, so a canned answer wins over the real route; a path
        // with no canned entry falls through to the level routes.
        app.Use(async (context, next) =>
        {
            // The path "/levels/get_json.php" splits to ["", "levels", "get_json.php"], and [^1]
            // takes "get_json.php" as the lookup key.
            if (!Canned.TryGetValue(context.Request.Path.Value.Split('/')[^1], out var answer)) await next(context);
            else if (answer.status == 0) context.Abort();
            else
            {
                context.Response.StatusCode = answer.status;
                await context.Response.WriteAsync(answer.body);
            }
        });
        LevelRoutes.Map(app);
        // Started synchronously so the port is bound, and app.Urls filled, before the proxy is set
        // and before any test runs.
        app.StartAsync().GetAwaiter().GetResult();
        // The game's URLs stay as they are: the server is their proxy, as HTTP_PROXY makes it
        HttpClient.DefaultProxy = new WebProxy(app.Urls.First());
    }

    public void Dispose() => app.StopAsync().GetAwaiter().GetResult();
}

/// <summary>
/// The fixture makes xUnit build one server for the whole class and dispose it after the last test,
/// so published IDs keep rising across the tests in the class.
/// </summary>
public class OnlineTests : IClassFixture<OnlineServer>
{
    /// <summary>
    /// A dropped connection has no HTTP status, so Submission reports code 0.
    /// </summary>
    const string Unknown = "An Unknown Error Occurred.\nResponse Code: 0";

    /// <summary>
    /// xUnit creates a new instance for each test, so this runs before every test and removes
    /// canned answers and editor statics that an earlier test left behind; currentID -1 is the "no
    /// level chosen" value that the back-arrow check below expects.
    /// </summary>
    public OnlineTests()
    {
        OnlineServer.Canned.Clear();
        LevelEditor.currentID = -1;
        LevelEditor.levelName = "Default Name";
        LevelEditor.levelData = new int[0, 0];
    }

    /// <summary>
    /// Looked up on every use, since a scene load replaces the hub object and a reference kept from
    /// before would point at the old one.
    /// </summary>
    static OnlineLevelsHub Hub => Object.FindObjectOfType<OnlineLevelsHub>();

    // Publishes a level from the Submission scene; gives the text it then shows
    static string Publish(string name, string author, int difficulty, int[,] data)
    {
        LevelEditor.levelName = name;
        LevelEditor.levelAuthor = author;
        LevelEditor.difficulty = difficulty;
        LevelEditor.levelData = data;
        TestSupport.Start("Submission");
        // One frame lets the scene start, then the publish call, then two frames for the upload's
        // answer to reach outputText.
        TestSupport.Run("frames 1", "call Submission.PublishButton", "frames 2");
        return Object.FindObjectOfType<Submission>().outputText.text;
    }

    static int IdIn(string text)
    {
        // Anchored at both ends, so any other text, including an error message, fails the match;
        // the assert passes the text as its message so a failure shows what Submission displayed.
        Match m = Regex.Match(text, @"^Level Uploaded with ID (\d+)\n\(Write this down!\)$");
        Assert.True(m.Success, text);
        return int.Parse(m.Groups[1].Value);
    }

    [Fact]
    public void Submission_Publish_ShowsTheNewLevelsId()
    {
        int first = IdIn(Publish("Sky Run", "Ann", 3, new[,] { { 1, 2, 3, 0, 0 } }));
        int second = IdIn(Publish("Sky Run", "Ann", 3, new[,] { { 1, 2, 3, 0, 0 } }));
        // The server hands out IDs in ascending order one apart, so two publishes in a row give,
        // for example, 41 and then 42.
        Assert.Equal(first + 1, second);
        Submission submission = Object.FindObjectOfType<Submission>();
        Assert.True(submission.afterClick.activeSelf);
        Assert.False(submission.beforeClick.activeSelf);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void Hub_ListsNewestLevel_LoadsByListAndById_PlaysIt()
    {
        int[,] data = { { 3, 10, 0, 0, 0 }, { 11, 20, 1, 90, 0 } };
        int id = IdIn(Publish("Moon Hop", "Bea", 4, data));
        // Cleared after publishing, so the name and data checked later can only have come back
        // from the server.
        LevelEditor.levelName = "Default Name";
        LevelEditor.levelData = new int[0, 0];

        TestSupport.Start("Online Levels Hub");
        // Three frames give the recent list time to arrive and its buttons time to be built.
        TestSupport.Run("frames 3");
        LevelButtonScript newest = Object.FindObjectOfType<LevelButtonScript>();
        Assert.Equal((id, "Moon Hop", "by Bea", "Difficulty 4"),
            (newest.id, newest.nameText.text, newest.authorText.text, newest.difficultyImage.sprite.name));

        // A listed level opens its game page; back reloads the hub with none chosen
        TestSupport.Run("call LevelButtonScript.OnPress", "frames 2");
        Assert.True(Hub.gamePage.activeInHierarchy);
        TestSupport.Run("call OnlineLevelsHub.BackArrowOnline", "frames 3");
        Assert.Equal(("Online Levels Hub", -1, "Default Name"), (SceneManager.GetActiveScene().name, LevelEditor.currentID, LevelEditor.levelName));
        Assert.True(Hub.beforeClick.activeSelf);

        TestSupport.Run("type OnlineLevelsHub.idInput " + id, "call OnlineLevelsHub.GoButtonPressed", "frames 2");
        OnlineLevelsHub hub = Hub;
        Assert.True(hub.gamePage.activeInHierarchy);
        Assert.Equal(("Moon Hop", "Bea", "Difficulty 4", "ID: " + id),
            (hub.nameText.text, hub.authorText.text, hub.difficultyImage.sprite.name, Object.FindObjectOfType<IDViewer>().myText.text));
        Assert.Equal(0, Engine.ExceptionCount);

        TestSupport.Run("call OnlineLevelsHub.GoToPlayScene", "frames 1");
        Assert.Equal("Online Levels Player", SceneManager.GetActiveScene().name);
        // Cast<int> flattens row by row and cannot tell a 2×5 array from a 1×10 one, so the row
        // count is checked first.
        Assert.Equal(data.GetLength(0), LevelEditor.levelData.GetLength(0));
        Assert.Equal(data.Cast<int>(), LevelEditor.levelData.Cast<int>());
    }

    // 200 imports the level and opens the game page; 200 with data that is not a level says so;
    // 500 is a server error; any other code, or no answer, an unknown error
    [Theory]
    [InlineData(200, "{\"name\":\"Canned\",\"author\":\"Bot\",\"difficulty\":2,\"startingColor\":[10,20,30],\"levelData\":[],\"pathData\":[],\"cameraData\":[]}", "")]
    [InlineData(200, "not a level", "The level you selected\nhas invalid data.")]
    [InlineData(500, "", "Server error...")]
    [InlineData(404, "", "An unknown error occurred...")]
    [InlineData(0, "", "An unknown error occurred...")]
    public void Hub_LoadAnswer_ByResponseCode(int status, string body, string text)
    {
        // With get_json.php canned, the ID typed below does not need to exist on the server.
        OnlineServer.Canned["get_json.php"] = (status, body);
        TestSupport.Start("Online Levels Hub");
        TestSupport.Run("frames 1", "type OnlineLevelsHub.idInput 7", "call OnlineLevelsHub.GoButtonPressed", "frames 2");
        // An empty expected text marks the one case in which the level is imported.
        bool imported = text == "";
        Assert.Equal(text, Hub.outputText.text);
        Assert.Equal(imported, Hub.gamePage.activeSelf);
        Assert.Equal(imported ? "Canned" : "Default Name", LevelEditor.levelName);
        // The typed ID is stored even when loading fails.
        Assert.Equal(7, LevelEditor.currentID);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Fact]
    public void Hub_RecentList_GroupsOfFour_IncompleteLastGroupDropped()
    {
        // The body is read four lines at a time (ID, name, author, difficulty): its 11 lines give
        // two complete levels from 8 lines, and the 3 left over ("11", "Cut", "Cid") make no
        // button.
        OnlineServer.Canned["get_recent.php"] = (200, "7\nFirst\nAnn\n1\n9\nSecond\nBea\n2\n11\nCut\nCid");
        TestSupport.Start("Online Levels Hub");
        TestSupport.Run("frames 3");
        Assert.Equal(new[] { (7, "First", "by Ann", 1), (9, "Second", "by Bea", 2) },
            Object.FindObjectsOfType<LevelButtonScript>().Select(b => (b.id, b.nameText.text, b.authorText.text, b.difficulty)));
        Assert.Equal(2, Hub.recentContent.childCount);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    // A failed connection has no code: it shows the unknown error with code 0
    [Theory]
    [InlineData(200, "12", "Level Uploaded with ID 12\n(Write this down!)")]
    [InlineData(400, "", "Too large level size...")]
    [InlineData(500, "", "Server Error...")]
    [InlineData(0, "", Unknown)]
    public void Submission_Text_ByResponseCode(int status, string body, string text)
    {
        OnlineServer.Canned["push_level_data.php"] = (status, body);
        // The level is empty because the canned answer decides the outcome whatever is uploaded.
        Assert.Equal(text, Publish("Sky Run", "Ann", 1, new int[0, 0]));
        Assert.Equal(0, Engine.ExceptionCount);
    }
}
