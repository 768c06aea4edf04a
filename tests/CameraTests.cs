using System.Linq;
using PathCreation;
using PathCreation.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 7 (camera animation) and 14 (path examples), and CameraAnimatorHub's slider mapping
public class CameraTests
{
    static CameraAnimatorHub Hub() => Object.FindObjectOfType<CameraAnimatorHub>();

    // How far a point is from the nearest point of the path
    static float OffPath(VertexPath path, Vector3 p) => Vector3.Distance(path.GetPointAtDistance(path.GetClosestDistanceAlongPath(p)), p);

    [Fact]
    public void RecordingRidesThePathAndSaveStoresTheArmInCameraData()
    {
        LevelEditor.pathData = new int[,] { { 0, 0, 0, 0 }, { 0, 0, 1000, 0 }, { 0, 0, 2000, 0 } };
        CameraAnimator.recordedPoints = null;
        TestSupport.Start("Camera Animator Hub");
        TestSupport.Run("mouse 960 540", "frames 2");
        Assert.True(Hub().FIRSTTIME.activeSelf);
        Assert.False(Hub().SECONDTIME.activeSelf);

        TestSupport.Run("set CameraAnimatorHub.timeSlider 1", "set CameraAnimatorHub.keyframeSlider 0", "call CameraAnimatorHub.GoToRecord", "frames 30");
        Assert.Equal("Camera Animator", SceneManager.GetActiveScene().name);
        PathFollower rider = Object.FindObjectOfType<PathFollower>();
        Assert.False(rider.ready); // waits for the click
        Assert.Equal(0, PathFollower.distanceTravelled);

        // Click starts; mouse look (+10, -10 px), then Z rolls and W raises for half a second
        TestSupport.Run("tap Mouse0", "frames 1", "mouse 970 530", "frames 1", "hold Z", "hold W", "frames 30", "release Z", "release W", "frames 30");
        Assert.True(rider.ready);
        Assert.Equal(new Vector3(30, 30, -30), Object.FindObjectOfType<BoomArm>().myEulerAngles);
        Assert.Equal(1.5f, Object.FindObjectOfType<CameraAnimator>().playerHeight, 3);
        Assert.InRange(PathFollower.distanceTravelled, 9.5f, 11f); // 10.4 units/s along +z for about 1 s
        Assert.Equal(PathFollower.distanceTravelled, rider.transform.position.z, 1);

        TestSupport.Run("hold Escape", "frames 1", "release Escape", "frames 1");
        Assert.Equal("Camera Animator Hub", SceneManager.GetActiveScene().name);
        Assert.True(Hub().SECONDTIME.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        int count = CameraAnimator.recordedPoints.Count;
        Assert.Equal(7, count); // a sample every 0.2 s of 1.05 s (from 0), and the end pose
        Assert.Equal(0, Engine.ExceptionCount);

        TestSupport.Run("call CameraAnimatorHub.QuitSave", "frames 1");
        Assert.Equal("HUB", SceneManager.GetActiveScene().name);
        Assert.Null(CameraAnimator.recordedPoints);
        Assert.Equal(count, LevelEditor.cameraData.GetLength(0));
        Assert.Equal(new[] { 300, 300, -300 }, Enumerable.Range(0, 3).Select(i => LevelEditor.cameraData[count - 1, i]));
    }

    [Fact]
    public void PathExamplesGenerateSpawnFollowAndDragASplitPoint()
    {
        TestSupport.Start("Path Examples");
        TestSupport.Run("frames 30");

        // The closed path runs through its waypoints
        GeneratePathExample example = Object.FindObjectOfType<GeneratePathExample>();
        VertexPath loop = example.GetComponent<PathCreator>().path;
        Assert.All(example.waypoints, w => Assert.True(OffPath(loop, w.position) < 0.05f));

        // A path under each spawn point and a follower riding it
        PathSpawner spawner = Object.FindObjectOfType<PathSpawner>();
        PathFollower[] followers = Object.FindObjectsOfType<PathFollower>();
        Assert.Equal(spawner.spawnPoints.Length, followers.Length);
        Vector3[] before = followers.Select(f => f.transform.position).ToArray();
        TestSupport.Run("frames 10");
        for (int i = 0; i < followers.Length; i++)
        {
            Assert.Same(spawner.spawnPoints[i], followers[i].pathCreator.transform.parent);
            Assert.Equal(spawner.spawnPoints[i].position.x, followers[i].transform.position.x, 2);
            Assert.True(OffPath(followers[i].pathCreator.path, followers[i].transform.position) < 0.01f);
            Assert.True(Vector3.Distance(before[i], followers[i].transform.position) > 1f);
        }

        // Bean split its segment at itself; A drags that anchor along +x
        Bean bean = Object.FindObjectOfType<Bean>();
        Vector3 start = bean.transform.position;
        Assert.True(OffPath(bean.pathCreator.path, start) < 0.05f);
        TestSupport.Run("hold A", "frames 5", "release A");
        Assert.Equal(start + new Vector3(5, 0, 0), bean.transform.position);
        Assert.True(OffPath(bean.pathCreator.path, bean.transform.position) < 0.05f);
        Assert.True(OffPath(bean.pathCreator.path, start) > 0.5f);
        Assert.Equal(0, Engine.ExceptionCount);
    }

    [Theory]
    [InlineData(0f, 0f, 0.1f, 0.2f, "x0.1", "0.2s")]
    [InlineData(1f, 1f, 1f, 2f, "x1", "2s")]
    [InlineData(0.5f, 0.5f, 0.6f, 1.1f, "x0.6", "1.1s")] // 0.55 rounds to 0.6
    [InlineData(0.25f, 0.75f, 0.3f, 1.6f, "x0.3", "1.6s")]
    public void HubSlidersMapToTimeScaleAndKeyframeStepInTenths(float time, float keyframe, float scale, float step, string scaleText, string stepText)
    {
        TestSupport.Start("Camera Animator Hub");
        TestSupport.Run("frames 1", System.FormattableString.Invariant($"set CameraAnimatorHub.timeSlider {time}"), System.FormattableString.Invariant($"set CameraAnimatorHub.keyframeSlider {keyframe}"), "frames 1");
        Assert.Equal(scale, CameraAnimator.timeScale, 4);
        Assert.Equal(step, CameraAnimator.timeStep, 4);
        Assert.Equal(scaleText, Hub().timeValue.text);
        Assert.Equal(stepText, Hub().keyframeValue.text);
    }

    [Fact]
    public void HubSlidersReopenAtTheStoredValues()
    {
        CameraAnimator.timeScale = 0.4f;
        CameraAnimator.timeStep = 0.8f;
        TestSupport.Start("Camera Animator Hub");
        TestSupport.Run("frames 1");
        Assert.Equal(1f / 3f, Hub().timeSlider.value, 4);
        Assert.Equal(1f / 3f, Hub().keyframeSlider.value, 4);
        Assert.Equal(0.4f, CameraAnimator.timeScale, 4);
        Assert.Equal(0.8f, CameraAnimator.timeStep, 4);
    }
}
