using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The engine's scene is one per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scene with its own preferences file and drives it as a player would.
public class Play
{
    public readonly Scene scene;

    public Play(bool played = false, bool debugging = false, int seed = 1)
    {
        Host.Reset();
        PlayerPrefs.FilePath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "playerprefs.txt");
        if (played)
            PlayerPrefs.SetInt("Played", 1);
        UnityEngine.Random.InitState(seed);
        scene = new Scene(debugging);
        Host.Frame();
    }

    public playerManager pm => scene.player;
    public gameManager game => scene.game;
    public terrianManager TM => scene.ground.TM;
    public GameObject Robot => GameObject.FindGameObjectWithTag("Player");

    // The robot glides to within 0.05 of a tile's centre.
    public Vector3 RobotTile
    {
        get
        {
            Vector3 p = Robot.transform.position;
            return new Vector3(System.MathF.Round(p.x), System.MathF.Round(p.y), System.MathF.Round(p.z));
        }
    }

    public static Play Tutorial()
    {
        var play = new Play();
        play.Press("playBox");
        return play;
    }

    public static Play Island(int seed = 1)
    {
        var play = new Play(played: true, seed: seed);
        play.Press("playBox");
        return play;
    }

    public void Press(string button)
    {
        Assert.True(scene.Press(button), button + " is not showing");
        Host.Frames(1);
    }

    public void Click(float x, float y)
    {
        Host.Click(x, y);
        Host.Frames(1);
    }

    // Corner clicks: top-left +z, top-right +x, bottom-left -x, bottom-right -z.
    public void Step(int dx, int dz) => Click(dx > 0 || dz < 0 ? 700 : 100, dx > 0 || dz > 0 ? 500 : 100);

    // A copy of a prefab on a tile of the current island, started.
    public interactionObject Put(GameObject prefab, float x, float z, bool requiresRadar = false)
    {
        GameObject copy = Object.Instantiate(prefab);
        copy.transform.position = new Vector3(x, 0, z);
        copy.transform.parent = scene.ground.MadeGround.transform;
        copy.GetComponent<interactionObject>().requiresRadar = requiresRadar;
        Host.Frame();
        return copy.GetComponent<interactionObject>();
    }

    // Shows the notices, then clicks this one where it shows.
    public void Use(interactionObject io)
    {
        Press("interactionButton");
        Assert.True(io.meshNotice.activeInHierarchy);
        Vector3 point = Camera.main.WorldToScreenPoint(io.meshNotice.transform.position);
        Click(point.x, point.y);
    }

    public void MoveRobotTo(Vector3 position)
    {
        Robot.transform.position = position;
        pm.moveToPosition = position;
    }

    public static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>();

    public static interactionObject[] Interactions(string info) => All<interactionObject>().Where(io => io.info == info).ToArray();
}
