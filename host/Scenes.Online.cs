// Scene builders: Submission (publish the level) and Online Levels Hub (newest levels, load by id, game page)
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void SubmissionScene()
    {
        LevelEditor editor = LevelEditorObj();
        Submission submission = Add<Submission>(Obj("Submission"));
        // The level's card, then the publish button before the click and the server's answer after it
        Transform card = Obj("Level Card").transform;
        submission.nameText = Text("Name Text", card);
        submission.authorText = Text("Author Text", card);
        submission.difficultyImage = ImageObj("Difficulty Image", card);
        submission.beforeClick = Obj("Before Click");
        Text("Publish Button Text", submission.beforeClick.transform, "Publish");
        submission.afterClick = Inactive(Obj("After Click"));
        submission.outputText = Text("Output Text", submission.afterClick.transform, "Uploading...");
    }

    static void OnlineLevelsHubScene()
    {
        OnlineLevelsHub hub = Add<OnlineLevelsHub>(Obj("Online Levels Hub"));
        hub.editor = LevelEditorObj();

        // Before a level is chosen: the id box and the newest levels
        hub.beforeClick = Obj("Before Click");
        hub.idInput = Field("ID Input", hub.beforeClick.transform);
        var content = new GameObject("Recent Content", typeof(RectTransform));
        content.transform.SetParent(hub.beforeClick.transform, false);
        hub.recentContent = (RectTransform)content.transform;

        // One entry of the list
        GameObject button = Prefab("Level Button");
        LevelButtonScript entry = Add<LevelButtonScript>(button);
        entry.nameText = Text("Name Text", button.transform);
        entry.authorText = Text("Author Text", button.transform);
        entry.difficultyImage = ImageObj("Difficulty Image", button.transform);
        hub.levelButton = button;

        // After: the request's answer, then the game page of the loaded level
        hub.afterClick = Inactive(Obj("After Click"));
        hub.outputText = Text("Output Text", hub.afterClick.transform, "Loading...");
        hub.gamePage = Inactive(Obj("Game Page", hub.afterClick.transform));
        hub.nameText = Text("Name Text", hub.gamePage.transform);
        hub.authorText = Text("Author Text", hub.gamePage.transform);
        hub.difficultyImage = ImageObj("Difficulty Image", hub.gamePage.transform);
        TextMeshProUGUI idText = Text("ID Viewer", hub.gamePage.transform);
        Add<IDViewer>(idText.gameObject).myText = idText;
    }
}
