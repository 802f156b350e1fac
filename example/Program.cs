// The start, in the host's place: Build() makes the scene; Main plays a frame a line of input.
using System;
using System.Linq;
using System.Reflection;
using Battlehub.MeshDeformer2;
using Battlehub.SplineEditor;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the scene's main components in static fields, so that Main, and the tests after each
/// Build, can read and drive them.
/// </summary>
public static class Program
{
    public static TheCar Car;
    public static Neck Neck;
    public static Test Slice;
    public static SplineReparam Path;
    public static SplineFollow Follow;

    /// <summary>
    /// Copies of the "Ball" object made by Instantiate are named "Ball(Clone)", so this picks the
    /// copies and leaves out the template; only active objects are searched.
    /// </summary>
    public static Rigidbody2D[] Balls() => Object.FindObjectsOfType<Rigidbody2D>().Where(ball => ball.gameObject.name == "Ball(Clone)").ToArray();

    /// <summary>
    /// Single throws unless exactly one active "Curve(Clone)" exists, so call it only once that
    /// copy has been made.
    /// </summary>
    public static Spline SliceCopy() => Object.FindObjectsOfType<Spline>().Single(spline => spline.gameObject.name == "Curve(Clone)");

    private static Transform Point(string name, float x, float y, Transform parent = null)
    {
        Transform point = new GameObject(name, parent).transform;
        point.position = new Vector3(x, y);
        return point;
    }

    public static void Build()
    {
        // Clears the previous scene's objects, coroutines, time and keys first, so that each test,
        // which calls Build again, starts from frame zero.
        Player.Reset();
        new GameObject("Game").AddComponent<Game>();
        Car = new GameObject("Car").AddComponent<TheCar>();
        Car.myRigidbody = Car.gameObject.AddComponent<Rigidbody>();
        // Kinematic, so the player loop's physics step never applies velocity to the car.
        Car.myRigidbody.isKinematic = true;
        (Car.leftXBound, Car.rightXBound, Car.carSpeed) = (Point("Left", -8f, 0f), Point("Right", 8f, 0f), 5f);

        BallSpawner spawner = new GameObject("Ball spawner").AddComponent<BallSpawner>();
        spawner.spawnBottomLeftPoint = Point("Bottom left", -10f, -3f);
        spawner.spawnTopLeftPoint = Point("Top left", -10f, 3f);
        spawner.ballPrefab = Point("Ball", 0f, -100f).gameObject.AddComponent<Rigidbody2D>();
        (spawner.minSpeed, spawner.maxSpeed, spawner.minBurstCount, spawner.maxBurstCount) = (2f, 4f, 2, 5);
        (spawner.minTimeWithinBurst, spawner.maxTimeWithinBurst) = (0.1f, 0.3f);
        (spawner.minTimeBetweenBursts, spawner.maxTimeBetweenBursts) = (1f, 2f);

        Neck = new GameObject("Neck").AddComponent<Neck>();
        Neck.neckJoints = new();
        Neck.neckColliders = new();
        Transform joint = Neck.transform;
        // Makes four joints at y = 0 to 3, each a child of the one before and the first a child of
        // Neck; joints 1 to 3 get a CharacterJoint, which the tests show linked to the parent's
        // Rigidbody.
        for (int i = 0; i < 4; i++)
        {
            joint = Point("Neck joint " + i, 0f, i, joint);
            Neck.neckJoints.Add(joint.gameObject.AddComponent<Rigidbody>());
            Neck.neckColliders.Add(joint.gameObject.AddComponent<Collider>());
            if (i > 0)
            {
                joint.gameObject.AddComponent<CharacterJoint>();
                joint.gameObject.AddComponent<AutoConnectJoint>();
            }
        }
        (Neck.headJoint, Neck.headGraphicsObject) = (Neck.neckJoints[3], joint);
        Neck.headMeshRenderer = joint.gameObject.AddComponent<Renderer>();
        Neck.defaultHeadMaterial = Neck.headMeshRenderer.sharedMaterial = new Material { name = "Default" };
        Neck.glowingHeadMaterial = new Material { name = "Glowing" };
        Neck.headRigidbody2D = Point("Head 2D", 0f, 3f, joint).gameObject.AddComponent<Rigidbody2D>();
        (Neck.launchTargetStartPoint, Neck.launchTarget) = (Point("Start", 0f, 3f), Point("Target", 0f, 3f));
        (Neck.launchTargetOutsideWindowPoint, Neck.launchTargetEndPoint) = (Point("Window", 0f, 6f), Point("End", 0f, 9f));
        Neck.lookatPoint = Point("Look at", 0f, -9f);
        Neck.meshDeformer = new GameObject("Neck mesh", Neck.transform).AddComponent<MeshDeformer>();
        // Ten points make three cubic curves, since curve i uses points 3i to 3i + 3 and n curves
        // need 3n + 1.
        Neck.meshDeformer.ControlPoints = new Vector3[3 * 3 + 1];
        Neck.fadeThingActiveObject = new GameObject("Fade");
        // Inactive from the start, so the frame loop and FindObjectsOfType skip it until
        // SetActive(true).
        Neck.fadeThingActiveObject.SetActive(false);
        (Neck.myKeyCode, Neck.outsideWindowTime, Neck.toEndTime) = (KeyCode.Space, 0.5f, 0.5f);
        (Neck.rigidbody2DFollowSpeed, Neck.retractSpeed) = (10f, 2f);

        Slice = new GameObject("Slice").AddComponent<Test>();
        Slice.Spline = new GameObject("Curve").AddComponent<Spline>();
        // One cubic curve; at t = 0.5 it passes through ((0 + 0 + 12 + 4) / 8, (0 + 12 + 12 + 0) /
        // 8) = (2, 3).
        Slice.Spline.ControlPoints = new Vector3[] { new(0f, 0f), new(0f, 4f), new(4f, 4f), new(4f, 0f) };
        // A straight path with uneven control points: t is not proportional to distance.
        Path = new GameObject("Path").AddComponent<SplineReparam>();
        Path.Spline = Path.gameObject.AddComponent<Spline>();
        // Length 10, yet GetPoint(0.5) gives x = (0 + 3 + 6 + 10) / 8 = 2.375, short of the
        // midpoint 5.
        Path.Spline.ControlPoints = new Vector3[] { new(0f, 0f), new(1f, 0f), new(2f, 0f), new(10f, 0f) };
        Follow = new GameObject("Follower").AddComponent<SplineFollow>();
        Follow.Speed = 2f;
        Test2 test2 = Follow.gameObject.AddComponent<Test2>();
        // Writes Test2's private fields by reflection; GetField gives null for an unknown name, so
        // a renamed field fails here with a NullReferenceException.
        void Set(string field, object value) => typeof(Test2).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(test2, value);
        Set("m_reparam", Path);
        Set("m_splineFollow", Follow);
    }

    public static void Main()
    {
        Build();
        // Plays one frame per input line and stops at the end of input or once Application.Quit
        // sets Player.stopped.
        for (string line; !Player.stopped && (line = Console.ReadLine()) != null;)
        {
            // A line lists the KeyCode names held this frame, separated by spaces; an empty line
            // holds none, and an unknown name makes Enum.Parse throw.
            Player.Frame(line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<KeyCode>).ToArray());
            Rigidbody2D[] balls = Balls();
            Console.WriteLine($"{Time.time:F2}s car {Car.transform.position} head {Neck.headJoint.position} {Neck.headMeshRenderer.sharedMaterial.name}"
                + $" 2D {Neck.headRigidbody2D.simulated} balls {balls.Length} {balls.LastOrDefault()?.transform.position}");
            // Time.time starts at 0 and each frame adds 0.02, so this holds only after the first
            // frame and the scene details print once.
            if (Time.time == Time.deltaTime)
            {
                Console.WriteLine($"screen {Screen.width}x{Screen.height} full {Screen.fullScreen} cursor {Cursor.visible}\n"
                    + $"slice {string.Join(" ", Slice.Spline.ControlPoints)}, copy {string.Join(" ", SliceCopy().ControlPoints)}\n"
                    + $"follower {Follow.transform.position}, Offset {Follow.Offset:F3}");
            }
        }
    }
}
