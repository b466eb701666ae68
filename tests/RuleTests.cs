/*
 * Drives the scene through Play to check the game's rules: saving and loading, power and material
 * caps, step costs, blocking, valleys and crates, which parts allow which actions, crafting, traps
 * and map counting. Each test builds a fresh Play, which resets the host and points PlayerPrefs at
 * a new empty temp file, so no saved state carries over between tests. Objects are placed with Put
 * next to the robot's starting tile at the origin and reached with Step or Use.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void SavedProgressLoadsBackAndMissingKeysFallBack()
    {
        // The Play points PlayerPrefs at a fresh temp file, so saveData below writes there and
        // loadData reads the same file back.
        new Play();
        var saved = new saveFile { currentEnergy = 321, bolts = 1, rubber = 2, circuits = 3, acid = 4, metal = 5, cpu = 1, conductor = 1, reforcer = 1, grease = 1, plant = 1, partOne = "Grinder", partTwo = "Radar", partThree = "Fans", currentMapNumb = 6, highCueMap = 8 };
        saved.saveData();
        saveFile loaded = new saveFile().loadData();
        // Compares every public field by reflection, so a field later added to saveFile is checked
        // without editing this test.
        foreach (var field in typeof(saveFile).GetFields())
            Assert.Equal(field.GetValue(saved), field.GetValue(loaded));

        // A second Play gives an empty prefs file, so loadData finds no keys; the test expects
        // currentEnergy to become 500 while metal, partOne and highCueMap keep the values already
        // on the object.
        new Play();
        var own = new saveFile { currentEnergy = 9, metal = 2, partOne = "Claw", highCueMap = 4 };
        saveFile fallback = own.loadData();
        Assert.Equal((500, 2, "Claw", 4), (fallback.currentEnergy, fallback.metal, fallback.partOne, fallback.highCueMap));
    }

    [Theory]
    [InlineData("Claw", 5, 1, 5)]
    [InlineData("Storage", 10, 3, 10)]
    public void CollectingIsCappedAndCostsPower(string part, int commonCap, int rareCap, int cost)
    {
        var play = Play.Tutorial();
        play.pm.partOne = part;
        // Common stock starts one below its cap and the rare one at its cap. For Claw: metal 4
        // goes to 5 on the first pickup, stays 5 on the second, and cpu stays 1; all three actions
        // still cost 5, so power ends at 485.
        play.pm.mm = new materialManager { metal = commonCap - 1, cpu = rareCap };
        play.Put(play.TM.metal, 1, 0).doAction();
        play.Put(play.TM.metal, 1, 0).doAction();
        play.Put(play.TM.cpu, 1, 0).doAction();
        Assert.Equal((commonCap, rareCap), (play.pm.mm.metal, play.pm.mm.cpu));
        Assert.Equal(500 - 3 * cost, play.pm.currrentPower);
    }

    [Fact]
    public void PowerIsCappedByThePowerPackAndZeroLoses()
    {
        var play = Play.Tutorial();
        // Without a Power Pack the cap is 500, so adding 2000 lands on 500; a generator refills to
        // the cap and a battery at full power adds nothing.
        play.pm.changePower(2000);
        Assert.Equal(500, play.pm.currrentPower);
        play.pm.currrentPower = 100;
        play.Put(play.TM.generator, 1, 0).doAction();
        Assert.Equal(500, play.pm.currrentPower);

        play.Put(play.TM.battery, 1, 0).doAction();
        Assert.Equal(500, play.pm.currrentPower);

        play.pm.partTwo = "Power Pack";
        play.pm.changePower(2000);
        Assert.Equal(1500, play.pm.currrentPower);
        play.pm.currrentPower = 100;
        play.Put(play.TM.generator, 0, 1).doAction();
        Assert.Equal(1500, play.pm.currrentPower);
        play.pm.currrentPower = 100;
        play.Put(play.TM.battery, 0, -1).doAction();
        // With the Power Pack the cap is 1500, and the battery lifts power from 100 by 125.
        Assert.Equal(225, play.pm.currrentPower);

        // From 225, taking 1500 drops power below zero, which shows the lose screen.
        play.pm.changePower(-1500);
        Assert.True(play.game.lose.activeInHierarchy);
    }

    [Theory]
    [InlineData("Wheels", 1)]
    [InlineData("Tracks", 2)]
    [InlineData("Fans", 4)]
    [InlineData("Wheels(Popped)", 5)]
    public void StepCostDependsOnTransport(string transport, int cost)
    {
        var play = Play.Tutorial();
        play.pm.partThree = transport;
        // Step(1, 0) clicks the top-right corner, which moves +x one tile, and the move is charged
        // by the fitted transport.
        play.Step(1, 0);
        Assert.Equal(new Vector3(1, 0, 0), play.RobotTile);
        Assert.Equal(500 - cost, play.pm.currrentPower);
    }

    [Fact]
    public void BlockedTilesAndTheIslandsEdgeStopTheRobot()
    {
        var play = Play.Tutorial();
        play.Put(play.TM.lightDoor, 1, 0);
        play.Step(1, 0);
        // The first step is blocked by the door and the second would leave the island at the
        // origin; neither costs power.
        play.Step(-1, 0);
        Assert.Equal(Vector3.zero, play.RobotTile);
        Assert.Equal(500, play.pm.currrentPower);
    }

    // The crate box on a new island, the valley beyond it and the step from one to the other.
    static (interactionObject box, Vector3 valley, Vector3 step) Valley()
    {
        interactionObject box = Play.Interactions("box").Single();
        // The box stands 0.25 above its tile, so subtracting that gives the tile's position.
        Vector3 onBox = box.transform.position - new Vector3(0, .25f, 0);
        // A distance below 1.1 takes only the valley caster on an edge-adjacent tile (distance 1)
        // and not a diagonal one (about 1.41).
        movementCaster valley = Play.All<movementCaster>().Single(c => c.specialInfo == "valleyMovement" && Vector3.Distance(c.transform.position, onBox) < 1.1f);
        return (box, valley.transform.position, valley.transform.position - onBox);
    }

    /// <summary>
    /// Rounds the unit offset to whole numbers so it can be passed as a Step direction.
    /// </summary>
    static void Step(Play play, Vector3 step) => play.Step((int)System.Math.Round(step.x), (int)System.Math.Round(step.z));

    [Fact]
    public void OnlyFansCrossAValley()
    {
        var play = Play.Island();
        var (_, valley, step) = Valley();
        // The robot waits on the far side of the valley, so stepping by -step heads into it.
        play.MoveRobotTo(valley + step);
        play.pm.partThree = "Wheels";
        Step(play, -step);
        Assert.Equal(valley + step, play.RobotTile);
        play.pm.partThree = "Fans";
        Step(play, -step);
        Assert.Equal(valley, play.RobotTile);
    }

    [Fact]
    public void TracksPushTheCrateIntoTheValleyAndItCanBeCrossed()
    {
        var play = Play.Island();
        var (box, valley, step) = Valley();
        Vector3 onBox = valley - step;
        // Places the robot behind the box, so the box lies between it and the valley.
        play.MoveRobotTo(onBox - step);
        play.pm.partThree = "Wheels";
        play.Press("interactionButton");
        Assert.False(box.meshNotice.activeInHierarchy);
        // The second press comes before Use, which presses the same button itself.
        play.Press("interactionButton");

        play.pm.partThree = "Tracks";
        play.pm.currrentPower = 300;
        play.Use(box);
        Assert.Equal(onBox, play.RobotTile);
        // Pushing costs 50 and moves the robot onto the box's old tile.
        Assert.Equal(250, play.pm.currrentPower);
        // Two frames let the crate finish moving; after that no crateMovement is left in the
        // scene.
        Host.Frames(2);
        crateMovement crate = Object.FindObjectsOfType<crateMovement>().SingleOrDefault();
        Assert.Null(crate);
        Step(play, step);
        // The first step crosses the crate-filled valley with Tracks fitted; the second lands
        // beyond it.
        Step(play, step);
        Assert.Equal(valley + step, play.RobotTile);
    }

    [Theory]
    [InlineData("lightDoor", "Grinder", true)]
    [InlineData("lightDoor", "Electric Zapper", false)]
    [InlineData("chest", "Grinder", true)]
    [InlineData("chest", "Claw", false)]
    [InlineData("heavyDoor", "Electric Zapper", true)]
    [InlineData("heavyDoor", "Grinder", false)]
    [InlineData("powerTrap", "Electric Zapper", true)]
    [InlineData("materialTrap", "Electric Zapper", true)]
    [InlineData("materialTrap", "Claw", false)]
    [InlineData("plant", "Storage", true)]
    [InlineData("plant", "Grinder", false)]
    [InlineData("caller", "Claw", false)]
    public void PartsDecideWhichNeighboursCanBeUsed(string prefab, string part, bool offered)
    {
        var play = Play.Tutorial();
        play.pm.partOne = part;
        // Fetches the prefab by field name, so each InlineData name must match a public field of
        // terrianManager.
        var io = play.Put((GameObject)typeof(terrianManager).GetField(prefab).GetValue(play.TM), 1, 0);
        play.Press("interactionButton");
        Assert.Equal(offered, io.meshNotice.activeInHierarchy);
        // Checks both the notice and the robot's interacting state, so a use is either fully
        // offered or not offered at all.
        Assert.Equal(offered, play.pm.isInteracting);
    }

    [Fact]
    public void HiddenItemsAreNeverOffered()
    {
        var play = Play.Tutorial();
        // The battery is marked as needing radar, so it must not get a notice.
        interactionObject hidden = play.Put(play.TM.battery, 1, 0, requiresRadar: true);
        play.Press("interactionButton");
        Assert.False(hidden.meshNotice.activeInHierarchy);
        Assert.False(play.pm.isInteracting);
    }

    [Fact]
    public void OpeningDoorsChestsAndTrapsLeavesTheirRemainsAndCostsPower()
    {
        var play = Play.Tutorial();
        play.pm.partOne = "Grinder";
        play.pm.partTwo = "Electric Zapper";
        play.pm.mm = new materialManager();
        play.Use(play.Put(play.TM.chest, 1, 0));
        play.Use(play.Put(play.TM.lightDoor, 0, 1));
        play.Use(play.Put(play.TM.powerTrap, 0, -1));
        // The chest and door each cost 25 and the power trap 50.
        Assert.Equal(500 - 25 - 25 - 50, play.pm.currrentPower);
        Assert.Empty(Play.Interactions("powerTrap"));
        // The remains hold five materials in total, split in some way across the common kinds.
        Assert.Equal(5, play.pm.mm.metal + play.pm.mm.acid + play.pm.mm.bolts + play.pm.mm.rubber + play.pm.mm.circuits);
        Assert.Empty(Play.Interactions("chest"));
        Assert.Empty(Play.Interactions("lightDoor"));
        // With the door gone, the robot can now enter its tile.
        play.Step(0, 1);
        Assert.Equal(new Vector3(0, 0, 1), play.RobotTile);
    }

    [Fact]
    public void CraftingRefusesAFittedPartOrMissingMaterials()
    {
        var play = Play.Tutorial();
        play.pm.mm = new materialManager { metal = 5, bolts = 5, grease = 1 };
        play.pm.changesPartsMenu("partTwo");
        play.pm.updateCraftingInfo(1);
        // Item 1 in the partTwo slot is refused, leaving the part as it was.
        play.pm.craftPart();
        Assert.Equal("Crafting Core", play.pm.partTwo);

        play.pm.changesPartsMenu("partThree");
        play.pm.updateCraftingInfo(11);
        play.pm.craftPart();
        Assert.Equal("Wheels", play.pm.partThree);
        // Neither refused craft spends any material.
        Assert.Equal(new materialManager { metal = 5, bolts = 5, grease = 1 }, play.pm.mm);
    }

    [Fact]
    public void PartBrowsingWrapsWithinItsSlot()
    {
        var play = Play.Tutorial();
        play.pm.changesPartsMenu("partThree");
        // From Wheels, browsing with false shows Tracks and browsing with true goes back.
        play.pm.changeItemCrafting(false);
        Assert.Equal("Tracks", play.pm.UI.itemTitle.text);
        play.pm.changeItemCrafting(true);
        Assert.Equal("Wheels", play.pm.UI.itemTitle.text);
        play.pm.changesPartsMenu("partOne");
        // Item 8 is the last in the partOne slot, so the next item wraps round to Armour, which is
        // item 0.
        play.pm.updateCraftingInfo(8);
        play.pm.changeItemCrafting(true);
        Assert.Equal("Armour", play.pm.UI.itemTitle.text);
    }

    [Fact]
    public void RemovingStorageTrimsStockAndKeepsThePlantOnlyWithAClaw()
    {
        var play = Play.Tutorial();
        play.pm.partOne = "Storage";
        play.pm.partTwo = "Claw";
        play.pm.mm = new materialManager { metal = 10, rubber = 8, bolts = 1, cpu = 3, reforcer = 3, plant = 1 };
        play.pm.changesPartsMenu("partOne");
        play.pm.updateCraftingInfo(0);
        // Crafting Armour over Storage cuts stock to the Claw caps: metal 10 and rubber 8 drop to
        // 5, cpu 3 and reforcer 3 drop to 1, and bolts 1 stays.
        play.pm.craftPart();
        Assert.Equal("Armour", play.pm.partOne);
        Assert.Equal((5, 5, 1, 1, 1), (play.pm.mm.metal, play.pm.mm.rubber, play.pm.mm.cpu, play.pm.mm.reforcer, play.pm.mm.plant));

        play.pm.mm = new materialManager { metal = 5, acid = 1, bolts = 1, reforcer = 1, plant = 1 };
        play.pm.changesPartsMenu("partTwo");
        play.pm.updateCraftingInfo(3);
        // Replacing the Claw in partTwo with a Grinder leaves no part that can keep the plant, so
        // it is dropped.
        play.pm.craftPart();
        Assert.Equal("Grinder", play.pm.partTwo);
        Assert.Equal(0, play.pm.mm.plant);
    }

    [Fact]
    public void PowerNeedsThreeCommonsAndARareWithoutACraftingCore()
    {
        var play = Play.Tutorial();
        play.pm.partTwo = "Radar";
        play.pm.currrentPower = 100;
        play.pm.mm = new materialManager { metal = 2, cpu = 1 };
        // Neither try crafts power: two commons with a rare is too few, and three commons lack a
        // rare.
        play.pm.craftPower();
        play.pm.mm = new materialManager { metal = 3 };
        play.pm.craftPower();
        Assert.Equal(100, play.pm.currrentPower);

        play.pm.mm = new materialManager { metal = 4, cpu = 1 };
        // Three metal and the cpu are spent, leaving one metal, and power rises by 150, from 100
        // to 250.
        play.pm.craftPower();
        Assert.Equal(250, play.pm.currrentPower);
        Assert.Equal(new materialManager { metal = 1 }, play.pm.mm);
    }

    [Fact]
    public void PowerTrapHalvesPowerUnlessArmourTakesTheHit()
    {
        var play = Play.Tutorial();
        play.pm.currrentPower = 301;
        play.Put(play.TM.powerTrap, 1, 0);
        play.Step(1, 0);
        // Starting from 301, the trap and the step leave power at 150, and the trap is removed.
        Assert.Equal(150, play.pm.currrentPower);
        Assert.Empty(Play.Interactions("powerTrap"));

        play.pm.partOne = "Armour";
        play.Put(play.TM.powerTrap, 1, 1);
        play.Step(0, 1);
        // Armour takes the hit, so only the one-power Wheels step is charged, and the armour is
        // marked used and shown broken.
        Assert.Equal(149, play.pm.currrentPower);
        Assert.Equal("Armour(Used)", play.pm.partOne);
        Assert.True(play.Robot.GetComponent<playerHelper>().RP.armourBroken.activeSelf);
    }

    [Fact]
    public void MaterialTrapTakesMaterialsUnlessArmourTakesTheHit()
    {
        var play = Play.Tutorial();
        play.pm.mm = new materialManager { metal = 3, rubber = 1, cpu = 1 };
        play.Put(play.TM.materialTrap, 1, 0);
        play.Step(1, 0);
        // The trap takes two metal, the rubber and the cpu, leaving one metal.
        Assert.Equal(new materialManager { metal = 1 }, play.pm.mm);

        play.pm.partTwo = "Armour";
        play.Put(play.TM.materialTrap, 1, 1);
        play.Step(0, 1);
        // Armour in partTwo takes the hit, so no material is lost.
        Assert.Equal(new materialManager { metal = 1 }, play.pm.mm);
        Assert.Equal("Armour(Used)", play.pm.partTwo);
    }

    [Fact]
    public void NailsPopWheelsButNotFans()
    {
        var play = Play.Tutorial();
        play.pm.partThree = "Fans";
        play.Put(play.TM.nails, 1, 0);
        play.Step(1, 0);
        Assert.Equal("Fans", play.pm.partThree);
        // Steps back off the nails so the next step onto them is made with Wheels.
        play.Step(-1, 0);
        play.pm.partThree = "Wheels";
        play.Step(1, 0);
        Assert.Equal("Wheels(Popped)", play.pm.partThree);
        robotParts parts = play.Robot.GetComponent<playerHelper>().RP;
        // The popped wheels replace the whole wheels on the robot's model.
        Assert.Equal((false, true), (parts.wheels.activeSelf, parts.wheelsPopped.activeSelf));
    }

    [Fact]
    public void LeavingCountsMapsAndTheCallerComesOnItsMap()
    {
        var play = Play.Tutorial();
        play.game.data.currentMapNumb = 2;
        play.game.data.highCueMap = 3;
        // Leaving raises currentMapNumb from 2 to 3; reaching highCueMap makes the caller appear
        // on the new island.
        play.Use(play.Put(play.TM.exitPoint, 1, 0));
        Assert.Equal((3, 3), (play.game.data.currentMapNumb, play.game.data.highCueMap));
        Assert.Single(Play.Interactions("caller"));

        // Puts the robot one tile +x of the new island's exit so that exit counts as its
        // neighbour.
        play.MoveRobotTo(Play.Interactions("exit")[0].transform.position + new Vector3(1, 0, 0));
        play.Use(Play.Interactions("exit")[0]);
        Assert.Equal(4, play.game.data.currentMapNumb);
        // After the caller's map, highCueMap is set again between 10 and 12 and also written to
        // PlayerPrefs.
        Assert.InRange(play.game.data.highCueMap, 10, 12);
        Assert.Equal(play.game.data.highCueMap, PlayerPrefs.GetInt("highCueMap"));
        Assert.Empty(Play.Interactions("caller"));
    }
}
