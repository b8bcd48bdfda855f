// The small parts: screen-relative layout, FPSCounter's notice, PlayerprefTest, BackgroundMusic, the Cinemachine parts.
using System.Linq;
using Cinemachine.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallPartsTests
{
    static void Near(float expected, float actual) => Assert.Equal(expected, actual, 0.002f);
    static void Near(Vector3 expected, Vector3 actual)
    {
        Near(expected.x, actual.x); Near(expected.y, actual.y); Near(expected.z, actual.z);
    }

    // The Layout scene's screen is 1620 x 2160: 1.5 times the base width, 1.125 times its height.
    [Theory]
    [InlineData("Scale Both", 1.5f, 1.125f)]           // scale 1: width ratio on x, height ratio on y
    [InlineData("Scale Keep Ratio", 3f, 3f)]            // scale 2: width ratio on both
    [InlineData("Scale Width Half", 1.25f, 1f)]         // width only, half way to 1.5
    [InlineData("Delta Both Half", 250f, 170f)]         // 200 x 160, half way to 300 x 180
    [InlineData("Delta Height Keep Ratio", 200f, 150f)] // 200 x 100, height only, by the width ratio
    public void RelativeSizedRectScalesByTheScreen(string name, float x, float y)
    {
        Play.Start("Layout");
        RectTransform rt = Play.Get<RectTransform>(name);
        Vector2 v = name.StartsWith("Scale") ? (Vector2)rt.localScale : rt.sizeDelta;
        Near(new Vector3(x, y), v);
    }

    // Position (100, 200); aspect ratio x over y is 1.5 / 1.125 = 4/3, its inverse 0.75.
    [Theory]
    [InlineData("Aspect Higher", 133.333f, 200f)]          // 4/3 and 0.75 raised to 1
    [InlineData("Aspect Lower", 100f, 150f)]               // 4/3 cut to 1, and 0.75
    [InlineData("Linear Higher Width Half", 125f, 200f)]   // width ratio 1.5, half way, x only
    [InlineData("Linear Lower", 100f, 200f)]               // 1.5 and 1.125 cut to 1
    public void RelativePositionedRectMovesByTheScreen(string name, float x, float y)
    {
        Play.Start("Layout");
        Near(new Vector3(x, y), Play.Get<RectTransform>(name).anchoredPosition);
    }

    [Theory]
    [InlineData("Text With Spacing Half", 25, 1.5f)] // 20 half way to 30; spacing 1.2 half way to 1.8
    [InlineData("Text Size Only", 49, 1f)]           // 33 * 1.5 = 49.5, cut to 49; spacing kept
    public void RelativeSizedTextScalesFontAndSpacing(string name, int fontSize, float lineSpacing)
    {
        Play.Start("Layout");
        Text text = Play.Get<Text>(name);
        Assert.Equal(fontSize, text.fontSize);
        Near(lineSpacing, text.lineSpacing);
    }

    [Fact]
    public void FpsCounterWarnsOnceOfSlowFramesAndRemembers()
    {
        string dir = Play.Start("Tools");
        Play.Run("wait 5 0.1");
        Assert.False(PlayerPrefs.HasKey(SaveAndLoad.FRAME_DROP_ALERT));
        Assert.Contains(Play.Run("wait 20 0.1", "show Notification Text"),
            l => l.StartsWith("Notification Text: active=True text=\"The game is running slowly.\""));
        Assert.Equal(1, PlayerPrefs.GetInt(SaveAndLoad.FRAME_DROP_ALERT));

        Play.Get<Text>("Notification Text").text = "";
        Play.Run("wait 25 0.1");
        Assert.Equal("", Play.Get<Text>("Notification Text").text);

        Play.Start("Tools", dir);
        Play.Run("wait 1");
        Assert.Null(GameObject.Find("FPS Counter"));

        // A steady 21 frames a second is above the standard of 20: no notice.
        Play.Start("Tools");
        Play.Run("wait 45 0.047619");
        Assert.False(PlayerPrefs.HasKey(SaveAndLoad.FRAME_DROP_ALERT));
    }

    [Fact]
    public void PlayerprefTestCountsRuns()
    {
        string dir = Play.Start("Tools");
        Assert.DoesNotContain("0", StubHost.Log);
        Play.Start("Tools", dir);
        Assert.Contains("0", StubHost.Log);
        Play.Start("Tools", dir);
        Assert.Contains("1", StubHost.Log);
        Assert.Equal(2, PlayerPrefs.GetInt("test"));
    }

    [Fact]
    public void BackgroundMusicLowersWhileTheVoiceIsOnAndRestores()
    {
        Play.Start("Tools");
        AudioSource music = Play.Get<AudioSource>("Background Music");
        Play.Run("send Jung_Voice SetActive true", "wait 1");
        Assert.True(Play.Get<AudioSource>("Jung Voice").isPlaying);
        for (int i = 0; i < 10; i++)
        {
            Play.Run("wait 0.02");
            Assert.InRange(music.volume, 0.395f, 0.405f);
        }
        Play.Run("send Jung_Voice SetActive false", "wait 1");
        Assert.InRange(music.volume, 0.795f, 0.805f);
    }

    [Fact]
    public void CinemachineTrackNamesClipsAfterTheirCamerasAndSizesTheMixer()
    {
        Play.Start("Cinemachine");
        Assert.Contains("clips: Close Up Camera, Wide Camera, CinemachineShot", StubHost.Log);
        Assert.Contains("mixer: CinemachineMixer with 3 inputs", StubHost.Log);
    }

    // Pitch is negative looking up, yaw positive turning right, as in Unity.
    [Theory]
    [InlineData(0f, 1f, 0f, 1f, 0f, 45f)]
    [InlineData(0f, 0f, 1f, 1f, -45f, 0f)]
    [InlineData(90f, 0f, 1f, 1f, -45f, -90f)] // facing +x: the increment from there
    [InlineData(0f, 0f, 0f, 0f, 0f, 0f)]      // no direction, no rotation
    public void CameraRotationToTargetAndBack(float orientYaw, float x, float y, float z, float pitch, float yaw)
    {
        Quaternion orient = Quaternion.Euler(0f, orientYaw, 0f);
        var dir = new Vector3(x, y, z);
        Vector2 rot = orient.GetCameraRotationToTarget(dir, Vector3.up);
        Near(pitch, rot.x);
        Near(yaw, rot.y);
        if (dir.sqrMagnitude > 0f) Near(dir.normalized, orient.ApplyCameraRotation(rot, Vector3.up) * Vector3.forward);
    }

    [Theory]
    [InlineData(0f, 0f, 0f, 90f, 0.7071f, 0f, 0.7071f)]    // half way round to the right
    [InlineData(0f, 170f, 0f, -170f, 0f, 0f, -1f)]         // the shorter way, through 180
    [InlineData(-90f, 0f, 0f, 0f, 0f, 0.7071f, 0.7071f)]   // looking straight up: plain slerp
    public void SlerpWithReferenceUpTurnsAboutUp(float ax, float ay, float bx, float by, float fx, float fy, float fz)
    {
        Quaternion q = UnityQuaternionExtensions.SlerpWithReferenceUp(Quaternion.Euler(ax, ay, 0f), Quaternion.Euler(bx, by, 0f), 0.5f, Vector3.up);
        Near(new Vector3(fx, fy, fz), q * Vector3.forward);
    }

    [Theory]
    [InlineData(0f, 0f, 0f, 2f, 0f, 0f, 0f, 1f)]
    public void NormalizedIsUnitLength(float x, float y, float z, float w, float ex, float ey, float ez, float ew)
    {
        Quaternion q = new Quaternion(x, y, z, w).Normalized();
        Near(new Vector3(ex, ey, ez), new Vector3(q.x, q.y, q.z));
        Near(ew, q.w);
    }

    [Theory]
    [InlineData(1f, 1f, -1f, -1f, 12f, 6f)]
    public void InflatedGrowsEverySide(float dx, float dy, float x, float y, float width, float height)
    {
        Rect r = new Rect(0f, 0f, 10f, 4f).Inflated(new Vector2(dx, dy));
        Assert.Equal(new[] { x, y, width, height }, new[] { r.x, r.y, r.width, r.height });
    }
}
