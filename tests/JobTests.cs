/*
 * Each test builds the game through Play, as a fresh tutorial, a returning player, a seeded run or
 * with the debug overlay. It then drives the game as a player would, through buttons pressed by
 * name, screen clicks, tile steps, interactions placed and used, and frames simulated by Host.
 * Assertions read the game's managers, scene objects and PlayerPrefs directly. Many expected
 * numbers therefore follow from the tutorial's fixed start of 500 power and 4 metal, 1 rubber, 1
 * bolts and 1 reforcer. RobotPartsShown reads which part models are active on the robot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One short test for each job of the game, from the example's start.
public class JobTests
{
    /// <summary>
    /// Part names a new game may draw for the first two slots; both must come from this list and
    /// differ.
    /// </summary>
    static readonly string[] bodyParts = { "Armour", "Claw", "Crafting Core", "Grinder", "Power Pack", "Electric Zapper", "Storage", "Radar", "Solar Panels" };
    /// <summary>
    /// Resource names used to pick generated resources out of all interactions; commons and rares
    /// together must count nine on a new island, three of them rare.
    /// </summary>
    static readonly string[] commons = { "metal", "acid", "bolts", "rubber", "circuits" };
    static readonly string[] rares = { "cpu", "conductor", "reforcer", "grease", "battery", "chest" };

    [Fact]
    public void MainMenuOffersContinueOnlyToReturningPlayers()
    {
        var first = new Play();
        // A first-time player gets the continue box hidden and sitting on the play box; with
        // played: true it is shown and the two boxes no longer share a position.
        Assert.Equal(first.game.continueBox.transform.position, first.game.playBox.transform.position);
        Assert.False(first.game.continueBox.activeInHierarchy);

        var returning = new Play(played: true);
        Assert.True(returning.game.continueBox.activeInHierarchy);
        Assert.NotEqual(returning.game.continueBox.transform.position, returning.game.playBox.transform.position);
    }

    [Fact]
    public void FirstPlayLoadsTheTutorial()
    {
        var play = Play.Tutorial();
        // The tutorial fixes what a new game draws: Claw, Crafting Core and Wheels, 500 power and
        // the starting stock of 4 metal, 1 rubber, 1 bolts and 1 reforcer.
        Assert.Equal(("Claw", "Crafting Core", "Wheels"), (play.pm.partOne, play.pm.partTwo, play.pm.partThree));
        Assert.Equal(500, play.pm.currrentPower);
        Assert.Equal((4, 1, 1, 1), (play.pm.mm.metal, play.pm.mm.rubber, play.pm.mm.bolts, play.pm.mm.reforcer));
        Assert.True(play.pm.UI.helper.activeInHierarchy);
        Assert.True(play.game.gameMenu.activeInHierarchy);
        // The camera hangs off the robot's first child, so it moves with the robot; the claw model
        // is active because Claw fills a part slot.
        Assert.Same(play.Robot.transform.GetChild(0), Camera.main.transform.parent);
        Assert.Equal(Vector3.zero, play.Robot.transform.position);
        Assert.True(play.Robot.GetComponent<playerHelper>().RP.claw.activeSelf);
    }

    [Fact]
    public void NewGameGivesRandomPartsAndAGeneratedIsland()
    {
        var play = new Play(played: true, seed: 3);
        // The pieces may spell their spots "random" in any case.
        groundManager ground = play.scene.ground;
        // Walks each large ground piece two levels down, through each child to each grandchild,
        // and rewrites only the exact spelling "Random"; spots with no movementCaster or other
        // text stay as they are.
        foreach (GameObject piece in ground.largeQuater.Concat(ground.largeHalf).Concat(ground.largeTri).Concat(ground.largeFull))
            for (int q = 0; q < piece.transform.childCount; q++)
                for (int t = 0; t < piece.transform.GetChild(q).childCount; t++)
                {
                    movementCaster spot = piece.transform.GetChild(q).GetChild(t).GetComponent<movementCaster>();
                    if (spot != null && spot.specialInfo == "Random")
                        spot.specialInfo = "random";
                }
        play.Press("playBox");
        playerManager pm = play.pm;
        Assert.Contains(pm.partOne, bodyParts);
        Assert.Contains(pm.partTwo, bodyParts);
        Assert.NotEqual(pm.partOne, pm.partTwo);
        Assert.Contains(pm.partThree, new[] { "Wheels", "Fans", "Tracks" });
        // Power must start from 350 to 399 plus bonuses of 100 for Fans and 750 for a Power Pack
        // in either body slot; Fans with a Power Pack, for example, allows 1200 to 1249.
        int bonus = (pm.partThree == "Fans" ? 100 : 0) + (pm.partOne == "Power Pack" || pm.partTwo == "Power Pack" ? 750 : 0);
        Assert.InRange(pm.currrentPower, 350 + bonus, 399 + bonus);
        Assert.InRange(play.game.data.highCueMap, 7, 9);

        // Nine spots used: three rare, three hidden until Radar; one crate; no caller on map 0.
        Assert.Equal(9, Play.All<movementCaster>().Count(c => c.gameObject.tag == "pointOfInterest" && c.specialInfo == ""));
        // Resources are told apart from crates, callers and other interactions only by their info
        // string; the nine found must match the nine used spots counted above.
        var resources = Play.All<interactionObject>().Where(io => commons.Contains(io.info) || rares.Contains(io.info)).ToArray();
        Assert.Equal(9, resources.Length);
        Assert.Equal(3, resources.Count(io => rares.Contains(io.info)));
        Assert.Equal(3, resources.Count(io => io.requiresRadar && !io.GetComponent<MeshRenderer>().enabled));
        Assert.Single(Play.Interactions("box"));
        Assert.Empty(Play.Interactions("caller"));

        // The robot must stand on a Respawn point, as judged by Vector3's tolerant ==, and no
        // interaction may lie within 1.75 units of it.
        Vector3 robot = play.Robot.transform.position;
        Assert.Contains(GameObject.FindGameObjectsWithTag("Respawn"), spawn => spawn.transform.position == robot);
        Assert.DoesNotContain(Play.All<interactionObject>(), io => Vector3.Distance(io.transform.position, robot) < 1.75f);
    }

    [Fact]
    public void ContinueLoadsTheSavedRobotOntoANewIsland()
    {
        var play = new Play(played: true);
        // The save is written after the game is built and before Continue is pressed, so the robot
        // loads these values; map 5 brings one caller, where the new game on map 0 had none.
        new saveFile { currentEnergy = 321, metal = 3, cpu = 1, plant = 1, partOne = "Grinder", partTwo = "Radar", partThree = "Tracks", currentMapNumb = 5, highCueMap = 5 }.saveData();
        play.Press("continueBox");
        Assert.Equal(("Grinder", "Radar", "Tracks"), (play.pm.partOne, play.pm.partTwo, play.pm.partThree));
        Assert.Equal((321, 3, 1, 1), (play.pm.currrentPower, play.pm.mm.metal, play.pm.mm.cpu, play.pm.mm.plant));
        Assert.Equal(5, play.game.data.currentMapNumb);
        Assert.Single(Play.Interactions("caller"));
        Assert.Equal("Random Map", play.scene.ground.MadeGround.name);
    }

    [Fact]
    public void CornerClickTurnsAndGlidesTheRobotOneTile()
    {
        var play = Play.Tutorial();
        // Host.Click takes screen pixels; the point (700, 500) sends the robot one tile along +x,
        // and a quarter second in it must be partway there.
        Host.Click(700, 500);
        Host.Frames(.25f);
        Transform model = play.Robot.transform.GetChild(0).GetChild(0);
        Assert.InRange(play.Robot.transform.position.x, .1f, .9f);
        // Rotations are compared through where they send the forward axis (0, 0, 1), since
        // Quaternion here has no ==, and q and -q are the same turn.
        Assert.True((model.rotation * new Vector3(0, 0, 1)) == new Vector3(1, 0, 0));
        // By one second in total the glide has ended on tile (1, 0, 0), and the single move has
        // cost one power, shown as current over maximum.
        Host.Frames(.75f);
        Assert.Equal(new Vector3(1, 0, 0), play.RobotTile);
        Assert.Equal(499, play.pm.currrentPower);
        Assert.Equal("499/500", play.pm.UI.powerLevel.text);

        play.Step(1, 0);
        Assert.Equal(Play.Interactions("helper")[0].helperString, play.pm.UI.helperText.text);
    }

    [Fact]
    public void RobotMenuRunsEachPartActionOnce()
    {
        var play = Play.Tutorial();
        play.pm.partOne = "Radar";
        play.pm.partTwo = "Solar Panels";
        play.pm.currrentPower = 300;
        interactionObject hidden = play.Put(play.TM.cpu, 1, 0, requiresRadar: true);
        Assert.False(hidden.GetComponent<MeshRenderer>().enabled);

        // A click at the screen point (400, 300) opens the robot's own menu, and the interaction
        // button is hidden while the menu is open.
        play.Click(400, 300);
        Assert.True(play.pm.playerMenu.activeInHierarchy);
        Assert.False(play.pm.UI.interactionButton.activeInHierarchy);
        play.Press("radarActive");
        Assert.True(hidden.GetComponent<MeshRenderer>().enabled);
        Assert.False(hidden.requiresRadar);
        // Reopening the menu shows that the used action's button is gone; Solar Panels then add
        // 100 power, so 300 becomes 400.
        play.Click(400, 300);
        Assert.False(play.pm.UI.radarActive.activeInHierarchy);
        play.Press("rechargerActive");
        Assert.Equal(400, play.pm.currrentPower);
        play.Click(400, 300);
        Assert.False(play.pm.UI.rechargerActive.activeInHierarchy);
        play.Press("craftingActive");
        Assert.True(play.pm.UI.craftingMain.activeInHierarchy);
        play.Press("exit");
        play.Click(400, 300);
        play.Press("movement");
        Assert.False(play.pm.playerMenu.activeInHierarchy);
        Assert.True(play.pm.UI.interactionButton.activeInHierarchy);
    }

    [Fact]
    public void InteractionHighlightsNeighboursAndActsOnAClickedNotice()
    {
        var play = Play.Tutorial();
        // A helper needs no notice.
        Play.Interactions("helper")[0].meshNotice = null;
        // Three steps cost one power each, so 500 becomes 497, and they end where the generator,
        // metal and plant are the marked neighbours; names are sorted so finding order does not
        // matter.
        for (int i = 0; i < 3; i++)
            play.Step(1, 0);
        play.Press("interactionButton");
        var shown = Play.All<interactionObject>().Where(io => io.meshNotice != null && io.meshNotice.activeInHierarchy).Select(io => io.info).OrderBy(s => s);
        Assert.Equal(new[] { "generator", "metal", "plant" }, shown);
        play.Press("interactionButton");
        Assert.False(play.pm.isInteracting);
        Assert.DoesNotContain(Play.All<interactionObject>(), io => io.meshNotice != null && io.meshNotice.activeInHierarchy);

        // Using the metal adds one to the tutorial's 4 and costs 5 power, so 497 becomes 492; the
        // metal object is then gone and interaction mode has ended.
        play.Use(Play.Interactions("metal")[0]);
        Assert.Equal(5, play.pm.mm.metal);
        Assert.Equal(497 - 5, play.pm.currrentPower);
        Assert.Empty(Play.Interactions("metal"));
        Assert.False(play.pm.isInteracting);
    }

    [Fact]
    public void ExitSavesProgressRestoresArmourAndBuildsANewIsland()
    {
        var play = Play.Tutorial();
        // A name with "(Used)" appended comes back from the exit as plain "Armour", both in the
        // saved partOne and on the robot, whose armour model is shown again.
        play.pm.partOne = "Armour(Used)";
        play.Use(play.Put(play.TM.exitPoint, 1, 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Played"));
        Assert.Equal("Armour", PlayerPrefs.GetString("partOne"));
        Assert.Equal(1, PlayerPrefs.GetInt("currentMapNumb"));
        Assert.Equal("Armour", play.pm.partOne);
        Assert.True(play.Robot.GetComponent<playerHelper>().RP.armour.activeSelf);
        Assert.False(play.pm.UI.helper.activeInHierarchy);
        Assert.Equal("Random Map", play.scene.ground.MadeGround.name);
        Assert.Empty(Play.Interactions("helper"));
        Assert.Contains(GameObject.FindGameObjectsWithTag("Respawn"), spawn => spawn.transform.position == play.Robot.transform.position);
    }

    [Fact]
    public void CallerWithThePlantWinsAndRunningOutOfPowerLoses()
    {
        var play = Play.Tutorial();
        // With a plant in stock the caller gives a win, and the robot's Player-tagged object is
        // gone afterwards.
        play.pm.mm.plant = 1;
        play.Use(play.Put(play.TM.caller, 1, 0));
        Assert.True(play.game.win.activeInHierarchy);
        Assert.False(play.game.lose.activeInHierarchy);
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        play.Press("menu");
        Assert.True(play.game.mainMenu.activeInHierarchy);
        Assert.False(play.game.winLoseMenu.activeInHierarchy);

        play.Press("playBox");
        // In a new game started from the main menu, one power left is spent by the next step, and
        // the game is then lost and stops playing.
        play.pm.currrentPower = 1;
        play.Step(1, 0);
        Assert.True(play.game.lose.activeInHierarchy);
        Assert.False(play.pm.isplaying);
    }

    [Fact]
    public void CraftingAPartSwapsItForMaterials()
    {
        var play = Play.Tutorial();
        play.pm.mm = new materialManager { metal = 5, circuits = 5, conductor = 1, plant = 1 };
        play.Click(400, 300);
        play.Press("craftingActive");
        play.Press("parts");
        Assert.Equal(("Claw", "Crafting Core", "Wheels"), (play.pm.UI.partOne.sprite.name, play.pm.UI.partTwo.sprite.name, play.pm.UI.partThree.sprite.name));
        play.Press("partOne");
        Assert.Equal("Armour", play.pm.UI.itemTitle.text);
        play.Press("previous");
        Assert.Equal("Solar Panels", play.pm.UI.itemTitle.text);
        // Crafting Solar Panels here uses 2 metal, 1 circuits and 1 conductor, so 5, 5 and 1
        // become 3, 4 and 0; it also uses the plant, replaces Claw in slot one, swaps the shown
        // models and closes the crafting screen.
        play.Press("craft");

        Assert.Equal("Solar Panels", play.pm.partOne);
        RobotPartsShown(play, solarPanels: true, claw: false);
        Assert.Equal((3, 4, 0), (play.pm.mm.metal, play.pm.mm.circuits, play.pm.mm.conductor));
        Assert.Equal(0, play.pm.mm.plant);
        Assert.False(play.pm.UI.craftingMain.activeInHierarchy);
    }

    static void RobotPartsShown(Play play, bool solarPanels, bool claw)
    {
        robotParts parts = play.Robot.GetComponent<playerHelper>().RP;
        Assert.Equal((solarPanels, claw), (parts.solarPanels.activeSelf, parts.claw.activeSelf));
    }

    [Fact]
    public void CraftingCoreMakesPowerFromCommonMaterials()
    {
        var play = Play.Tutorial();
        play.pm.currrentPower = 100;
        play.Click(400, 300);
        play.Press("craftingActive");
        play.Press("power");
        // Generate turns 100 power into 300 and spends three of the six common materials the
        // tutorial starts with, while the reforcer stays at 1.
        play.Press("generate");
        Assert.Equal(300, play.pm.currrentPower);
        Assert.Equal(3, play.pm.mm.metal + play.pm.mm.rubber + play.pm.mm.bolts);
        Assert.Equal(1, play.pm.mm.reforcer);
    }

    [Fact]
    public void DebugOverlayShowsTheRobotAndItsButtonsWork()
    {
        var play = new Play(debugging: true);
        play.Press("playBox");
        Assert.Contains("Part One:Claw", Host.Boxes);
        Assert.Contains("500/500", Host.Boxes);

        // Each GUI press is followed by one frame before the check; giveResources sets 9 metal, 9
        // cpu and 1 plant, and the UI's metal count follows.
        Host.PressGui("giveResources");
        Host.Frame();
        Assert.Equal((9, 9, 1), (play.pm.mm.metal, play.pm.mm.cpu, play.pm.mm.plant));
        Assert.Equal("9", play.pm.UI.metalHelper.text);

        // Only game.data is changed, so finding 7 in PlayerPrefs shows that Save copies the data
        // out; setting 2 there and pressing Load checks the way back.
        play.game.data.metal = 7;
        Host.PressGui("Save");
        Host.Frame();
        Assert.Equal(7, PlayerPrefs.GetInt("metal"));
        PlayerPrefs.SetInt("metal", 2);
        Host.PressGui("Load");
        Host.Frame();
        Assert.Equal(2, play.game.data.metal);

        Host.PressGui("groundUpdate");
        Host.Frame();
        Transform island = play.scene.ground.MadeGround.transform;
        Assert.Equal("Points of Interest", island.GetChild(island.childCount - 1).gameObject.name);
    }

    [Fact]
    public void SceneryScriptsRun()
    {
        var play = Play.Tutorial();
        hiddenObject wall = Play.All<hiddenObject>().Single();
        Assert.Same(wall.hiddenMesh, wall.GetComponent<MeshFilter>().mesh);

        // Fitting Fans starts them spinning: after a quarter second they have turned 60 degrees
        // about z, which is checked through where the x axis goes.
        play.pm.checkEquipment("Fans");
        Transform fans = play.Robot.GetComponent<playerHelper>().RP.fans.transform;
        Host.Frames(.25f);
        Assert.True(fans.localRotation * new Vector3(1, 0, 0) == Quaternion.Euler(0, 0, 60) * new Vector3(1, 0, 0));

        chestScript chest = play.Put(play.TM.chest, 1, 0).GetComponent<chestScript>();
        materialManager mm = chest.mm;
        Assert.Equal((5, 1), (mm.metal + mm.acid + mm.bolts + mm.rubber + mm.circuits, mm.cpu + mm.conductor + mm.reforcer + mm.grease));

        // The valley box's crate object is copied and moved with (-1, 0, 0) and no rotation; after
        // three seconds it sits at moveHereFinal and its crateMovement is gone.
        GameObject crate = Object.Instantiate(play.TM.valleybox.GetComponent<interactionObject>().createObject);
        crateMovement slide = crate.GetComponent<crateMovement>();
        slide.moveToStart(new Vector3(-1, 0, 0), Quaternion.identity);
        Host.Frames(3);
        Assert.Null(crate.GetComponent<crateMovement>());
        Assert.Equal(slide.moveHereFinal.transform.position, slide.Crate.transform.position);
    }
}
