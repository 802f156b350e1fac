using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, for the engine stand-in's static state; the numbers are the scene's.
public class JobTests
{
    public JobTests() => Program.Build();

    private static void Play(int frames, params KeyCode[] held)
    {
        for (int i = 0; i < frames; i++)
        {
            Player.Frame(held);
        }
    }

    [Fact]
    public void GameGoesFullScreenAndEscapeQuits()
    {
        Play(1);
        Assert.Equal((1920, 1080, true, false, false), (Screen.width, Screen.height, Screen.fullScreen, Cursor.visible, Player.stopped));
        Play(1, KeyCode.Escape);
        Assert.True(Player.stopped);
    }

    [Fact]
    public void CarMovesWithTheArrowsStopsOnTheBoundsAndLeftWins()
    {
        Transform car = Program.Car.transform;
        Play(1, KeyCode.RightArrow);
        // carSpeed 5 for a frame of 0.02 s.
        Assert.Equal(0.1f, car.position.x, 4);
        Play(200, KeyCode.RightArrow);
        Assert.Equal(8f, car.position.x);
        Play(1, KeyCode.LeftArrow, KeyCode.RightArrow);
        Assert.Equal(7.9f, car.position.x, 4);
        Play(400, KeyCode.LeftArrow);
        Assert.Equal(-8f, car.position.x);
    }

    [Fact]
    public void BallsFlyInFromTheLeftInBursts()
    {
        Play(1);
        // A frame on from x = -10; balls keep y, -3 to 3, and move right at 2 to 4.
        Rigidbody2D first = Program.Balls().Single();
        Assert.Equal(-10f, first.transform.position.x - first.velocity.x * 0.02f, 4);
        Play(44);
        // The first burst alone: 2 to 4 balls; the next comes 1 s later at the soonest.
        Assert.InRange(Program.Balls().Length, 2, 4);
        Play(155);
        Assert.True(Program.Balls().Length >= 4);
        Assert.All(Program.Balls(), ball => Assert.True(ball.transform.position.y is >= -3f and <= 3f && ball.velocity.x is >= 2f and <= 4f && ball.velocity.y == 0f));
    }

    [Fact]
    public void SpaceLaunchesTheGlowingHeadOutAndBackOnce()
    {
        Neck neck = Program.Neck;
        (float, bool, string) Head() => (neck.headJoint.position.y, neck.headRigidbody2D.simulated, neck.headMeshRenderer.sharedMaterial.name);
        Play(1);
        // The mesh curve follows the joints, which stand at y = 0, 1, 2 and 3.
        Assert.All(Enumerable.Range(0, 10), i => Assert.Equal(i / 3f, neck.meshDeformer.ControlPoints[i].y, 3));
        Play(1, KeyCode.Space);
        Assert.Equal((3f, false, "Glowing"), Head());
        Play(1);
        Play(1, KeyCode.Space);
        // At the window point (y = 6) 25 frames on, unless a second launch held the head back.
        Play(23);
        Assert.Equal((6f, true, "Glowing"), Head());
        Play(25);
        Assert.Equal((9f, false, "Default"), Head());
        Play(60);
        Assert.Equal((3f, false, "Default"), Head());
        Play(1, KeyCode.Space);
        Assert.Equal("Glowing", Head().Item3);
    }

    [Fact]
    public void JointsLinkToTheirParentOnEveryEnable()
    {
        List<Rigidbody> joints = Program.Neck.neckJoints;
        Play(1);
        Assert.Equal(joints.Take(3), joints.Skip(1).Select(joint => joint.GetComponent<CharacterJoint>().connectedBody));
        GameObject head = joints[3].gameObject;
        head.SetActive(false);
        head.transform.SetParent(joints[0].transform);
        head.SetActive(true);
        Assert.Same(joints[0], head.GetComponent<CharacterJoint>().connectedBody);
    }

    [Fact]
    public void TestSlicesTheCurveInHalf()
    {
        Play(1);
        // The old curve had (2, 3) at t = 0.5 and ended at (4, 0).
        Assert.Equal("(2.00, 3.00, 0.00) (2.00, 3.00, 0.00) (4.00, 0.00, 0.00)", $"{Program.Slice.Spline.GetPoint(1f)} {Program.SliceCopy().GetPoint(0f)} {Program.SliceCopy().GetPoint(1f)}");
    }

    [Fact]
    public void Test2PlacesTheFollowerByDistance()
    {
        Play(1);
        Vector3 position = Program.Follow.transform.position;
        Assert.Equal(("(6.80, 0.00, 0.00)", position.ToString()), (position.ToString(), Program.Path.Spline.GetPoint(Program.Follow.Offset).ToString()));
    }
}
