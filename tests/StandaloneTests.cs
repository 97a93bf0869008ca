// One test per script that no scene holds (Basics, Sequences, test, newew, Enemy_AIWinge): each is
// attached as a scene designer would, inspector fields set inside a scene build (so Awake/Start wait for them).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class StandaloneTests : EngineTest
{
    public StandaloneTests()
    {
        Engine.Reset();
    }

    private static void Scene(Action build)
    {
        Engine.RegisterScene("standalone", build);
        Engine.LoadScene("standalone");
    }

    private static void Near(float expected, float actual, float tolerance = 1e-3f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
    }

    private static void NearAngle(float expected, float actual, float tolerance = 1e-2f)
    {
        Near(0, Mathf.DeltaAngle(expected, actual), tolerance);
    }

    // DOMove (A) and DOTween.To (B): (-2, 2, 0) relative, 1 s with DOTween's default OutQuad, Yoyo for ever.
    [Fact]
    public void BasicsSwingsBothCubesByTheOffsetAndBack()
    {
        Transform a = null, b = null;
        Scene(() =>
        {
            a = new GameObject("CubeA").transform;
            a.position = new Vector3(1, 0, 0);
            b = new GameObject("CubeB").transform;
            b.position = new Vector3(0, 3, 0);
            Basics basics = new GameObject("Basics").AddComponent<Basics>();
            basics.cubeA = a;
            basics.cubeB = b;
        });
        Engine.Run(0.5f);
        Near(new Vector3(-0.5f, 1.5f, 0), a.position);
        Near(new Vector3(-1.5f, 4.5f, 0), b.position);
        Engine.Run(0.5f);
        Near(new Vector3(-1, 2, 0), a.position);
        Near(new Vector3(-2, 5, 0), b.position);
        Engine.Run(1);
        Near(new Vector3(1, 0, 0), a.position);
        Near(new Vector3(0, 3, 0), b.position);
        Engine.Run(9);
        Near(new Vector3(-1, 2, 0), a.position);
        Near(new Vector3(-2, 5, 0), b.position);
    }

    // Y to 2 with a turn to (0, 135, 0) in the first second, scale Y to 0.2 in the next; X +4 relative over the
    // 2 s Duration read before SetLoops; 4 Yoyo loops of 2 s, then it stays at the start.
    [Fact]
    public void SequencesPlaysItsTimelineFourTimesBackAndForth()
    {
        Transform t = null;
        Scene(() =>
        {
            t = new GameObject("Target").transform;
            t.position = new Vector3(1, -1, 0);
            new GameObject("Sequences").AddComponent<Sequences>().target = t;
        });
        void Expect(float x, float y, float turn, float scaleY)
        {
            Near(new Vector3(x, y, 0), t.position);
            NearAngle(turn, t.eulerAngles.y);
            Near(scaleY, t.localScale.y);
        }
        Engine.Run(1);
        Expect(4, 2, 135, 1);
        Engine.Run(1);
        Expect(5, 2, 135, 0.2f);
        Engine.Run(1);
        Expect(4, 2, 135, 1);
        Engine.Run(1);
        Expect(1, -1, 0, 1);
        Engine.Run(2);
        Expect(5, 2, 135, 0.2f);
        Engine.Run(3);
        Expect(1, -1, 0, 1);
    }

    // Right button: speed 1 and Play (a playing clip is not rewound). Left button: speed -1 and time at the end
    // when it is pressed, so the clip runs back while it is held.
    [Fact]
    public void TestPlaysTheClipForwardOnRightButtonAndBackwardOnLeft()
    {
        Animation anim = null;
        Scene(() =>
        {
            GameObject model = new GameObject("Model", typeof(Animation));
            anim = model.GetComponent<Animation>();
            anim.AddClip(new AnimationClip("test", 1f), "test");
            model.AddComponent<test>();
        });
        AnimationState state = anim["test"];
        Input.SetMouseButton(1, true);
        Engine.Run(0.5f);
        Assert.True(anim.isPlaying);
        Near(1, state.speed);
        Near(29 / 60f, state.time);   // the first frame's Play comes after the Animation's own Update
        Input.SetMouseButton(1, false);
        Engine.Run(0.6f);   // it runs to the end and stops
        Assert.False(anim.isPlaying);

        Input.SetMouseButton(0, true);
        Engine.Run(0.5f);
        Assert.True(anim.isPlaying);
        Near(-1, state.speed);
        Near(31 / 60f, state.time);
        Engine.Run(0.6f);
        Assert.False(anim.isPlaying);
        Input.SetMouseButton(0, false);
    }

    // Each FixedUpdate: velocity = 0.8 * 10 * axes; the body turns to Atan2 of it, and keeps its heading when still.
    [Fact]
    public void NewewSetsVelocityFromTheAxesAndFacesIt()
    {
        Rigidbody2D body = null;
        Scene(() => body = new GameObject("Ship", typeof(Rigidbody2D), typeof(newew)).GetComponent<Rigidbody2D>());
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 0.5f);
        Engine.Run(1);
        Near(new Vector3(8, 4, 0), body.velocity);
        Near(new Vector3(8, 4, 0), body.transform.position);
        NearAngle(26.565f, body.transform.eulerAngles.z);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", -1);
        Engine.Run(0.1f);
        Near(new Vector3(0, -8, 0), body.velocity);
        NearAngle(270, body.transform.eulerAngles.z);
        Input.SetAxis("Vertical", 0);
        Engine.Run(0.1f);
        Near(Vector3.zero, body.velocity);
        NearAngle(270, body.transform.eulerAngles.z);
    }

    // Decides at once, fires 2 s later three shots 0.2 s apart (one big bullet from turret 0, small ones from 1
    // and 2), next decision 4-5 s after the first. The body moves at EnemySpeed; the turrets (starting 104 degrees
    // off) turn toward the player, lagging the moving body by a few degrees.
    [Fact]
    public void EnemyAIWingeAimsAtThePlayerAndFiresBurstsOfThree()
    {
        const string big = Enemies.BulletPath + "BulletYellowBig", small = Enemies.BulletPath + "BulletYellowSmall";
        Enemies.Register();
        Random.InitState(7);
        Transform player = null;
        Enemy_AIWinge enemy = null;
        Scene(() =>
        {
            // What the host's bullets (Projectile) reach in a level: GameManager (without its Awake, which starts
            // the app), AudioManager, ObjectManager.
            new GameObject("Managers", typeof(AudioManager), typeof(ObjectManager));
            GameObject game = new GameObject("GameManager");
            game.SetActive(false);
            typeof(GameManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, game.AddComponent<GameManager>());
            player = new GameObject("Ship") { tag = "Player" }.transform;
            player.position = new Vector3(20, -5, 0);
            enemy = new GameObject("Winge", typeof(Rigidbody2D)).AddComponent<Enemy_AIWinge>();
            enemy.Turrets = Enumerable.Range(0, 3).Select(i => new GameObject("Turret" + i)).ToArray();
            foreach (GameObject turret in enemy.Turrets)
            {
                turret.transform.SetParent(enemy.transform);
            }
        });
        int Shots(string path) => Object.FindObjectsOfType<Transform>().Count(x => x.name == Resources.Load(path).name + "(Clone)");

        Engine.Run(1.9f);
        Assert.Equal(0, Shots(big) + Shots(small));
        Near(6, enemy.GetComponent<Rigidbody2D>().velocity.magnitude);
        Vector3 to = player.position - enemy.transform.position;
        foreach (GameObject turret in enemy.Turrets)
        {
            NearAngle(Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg - 90, turret.transform.eulerAngles.z, 8);
        }
        Engine.Run(0.2f);
        Assert.Equal((1, 2), (Shots(big), Shots(small)));
        Engine.Run(1.7f);
        Assert.Equal((3, 6), (Shots(big), Shots(small)));

        // With the player gone it flies on, looking for another.
        Vector2 course = enemy.GetComponent<Rigidbody2D>().velocity;
        Object.Destroy(player.gameObject);
        Engine.Run(1);
        Near(course, enemy.GetComponent<Rigidbody2D>().velocity);
    }
}
