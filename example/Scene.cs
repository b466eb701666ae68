// Does the engine's part for the game's scripts: builds, in code, the scene that the engine would
// load (objects, components, inspector values, prefabs and UI) and wires the UI buttons to the
// handlers they call. No engine scene file is written; art is a blank placeholder.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds every object the scripts need and keeps the map from UI button objects to their
    /// handlers, which Press and IsButton serve to the text front end.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Masks given to the scripts are built as 1 &lt;&lt; layer, for example MovementLayer 9
        /// gives 512; they only find objects that Tile, Interaction and Panel put on the matching
        /// layer.
        /// </summary>
        public const int UILayer = 5, GroundLayer = 8, MovementLayer = 9, InteractionLayer = 10;

        public readonly gameManager game;
        public readonly playerManager player;
        public readonly groundManager ground;
        public readonly GameObject canvas;
        readonly GameObject holder;
        /// <summary>
        /// Keyed by the button object itself; several buttons share a name (three are called
        /// "back"), so Press tells them apart only by which one is showing.
        /// </summary>
        readonly Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();

        /// <summary>
        /// The order of the steps matters: ground.TM must be set before the pieces and the tutorial
        /// island are built, because Quarter and Tutorial place copies of its prefabs.
        /// </summary>
        public Scene(bool debugging)
        {
            // Prefabs live under one inactive holder, so they are neither found nor updated.
            holder = new GameObject("Prefabs");
            holder.SetActive(false);
            // The "MainCamera" tag is what Camera.main finds, which Describe uses to turn notice
            // positions into screen pixels.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 2, 0);
            var gameWorld = new GameObject("GameWorld");
            // The game world starts inactive, and so do the loading, win or lose, and game menus;
            // only the main menu and its decor show at first.
            gameWorld.SetActive(false);

            // The three managers share one object tagged "GameController".
            var controller = new GameObject("GameController") { tag = "GameController" };
            game = controller.AddComponent<gameManager>();
            player = controller.AddComponent<playerManager>();
            ground = controller.AddComponent<groundManager>();

            canvas = Panel(null, "Canvas");
            game.mainMenuDecor = Panel(canvas, "mainMenuDecor");
            game.mainMenu = Panel(canvas, "mainMenu");
            // Both menu buttons have positions, so Describe prints where they sit; playGame gets
            // true for continue and false for a new game.
            game.continueBox = Button(game.mainMenu, "continueBox", () => game.playGame(true), 400, 300);
            game.playBox = Button(game.mainMenu, "playBox", () => game.playGame(false), 400, 240);
            game.loadingPage = Panel(canvas, "loadingPage", false);
            Label(game.loadingPage, "loading", "Loading...");
            game.winLoseMenu = Panel(canvas, "winLoseMenu", false);
            // The win and lose fields take the label's GameObject, not its Text component.
            game.win = Label(game.winLoseMenu, "win", "Rescue is coming: you win!").gameObject;
            game.lose = Label(game.winLoseMenu, "lose", "Out of power: you lose.").gameObject;
            Button(game.winLoseMenu, "menu", game.loadMainMenu);
            game.gameMenu = Panel(canvas, "gameMenu", false);
            // The player menu sits inside the game menu, so its buttons only count as showing, for
            // Press, when both panels are active.
            player.playerMenu = Panel(game.gameMenu, "playerMenu", false);
            player.UI = BuildHud(game.gameMenu, player.playerMenu);

            game.debugging = debugging;
            game.player = player;
            game.interactionChecker = 1 << InteractionLayer;
            game.movementChecker = 1 << MovementLayer;
            // Empty arrays rather than null are given for the interaction squares, and later for
            // the buildings and the robot's visibility checks.
            game.interactionSquares = new GameObject[0];
            game.GameWorld = gameWorld;
            game.data = new saveFile();

            player.player = Robot();
            player.movementChecker = 1 << MovementLayer;
            player.buildingChecker = 1 << GroundLayer;
            player.UIMask = 1 << UILayer;
            player.interactionChecker = 1 << InteractionLayer;
            // Recipe takes metal, acid, bolts, rubber, circuits and then one rare material;
            // Armour, for example, costs 3 metal, 1 bolts and 1 reforcer.
            player.CMS = new[] {
                Recipe("Armour", "Takes one trap's hit.", 3, 0, 1, 0, 0, "reforcer"),
                Recipe("Claw", "Cheaper collecting; carries the plant.", 2, 0, 2, 0, 0, "grease"),
                Recipe("Crafting Core", "Power from commons alone, and more of it.", 1, 0, 0, 0, 3, "cpu"),
                Recipe("Grinder", "Cuts light doors and opens chests.", 2, 1, 1, 0, 0, "reforcer"),
                Recipe("Power Pack", "Holds up to 1500 power.", 0, 2, 0, 0, 2, "conductor"),
                Recipe("Electric Zapper", "Opens heavy doors and disarms traps.", 1, 0, 0, 0, 2, "conductor"),
                Recipe("Storage", "Carries twice as much; carries the plant.", 3, 0, 0, 1, 0, "grease"),
                Recipe("Radar", "Reveals hidden items once an island.", 0, 0, 1, 0, 2, "cpu"),
                Recipe("Solar Panels", "100 power once an island.", 2, 0, 0, 0, 1, "conductor"),
                Recipe("Wheels", "Cheapest to drive; nails pop them.", 1, 0, 0, 3, 0, "grease"),
                Recipe("Fans", "Flies over valleys.", 2, 0, 0, 0, 1, "cpu"),
                Recipe("Tracks", "Pushes crates.", 2, 0, 0, 2, 0, "reforcer") };

            ground.groundOnly = 1 << GroundLayer;
            ground.buildings = new GameObject[0];
            ground.LB = new levelBuilder { green = new Material(), red = new Material(), yellow = new Material(), purple = new Material(), orange = new Material(), white = new Material(), blue = new Material(), black = new Material() };
            ground.TM = Prefabs();
            // A plain tile at the origin, kept under the inactive holder like the other prefabs.
            ground.middlecollider = Tile(holder, 0, 0, 0);
            // Every piece is the quarter turned; each choice of buildGround fills the island.
            ground.largeQuater = new[] { Piece(0) };
            ground.largeHalf = new[] { Piece(0, 3) };
            ground.largeTri = new[] { Piece(1, 2, 3) };
            ground.largeFull = new[] { Piece(0, 1, 2, 3) };
            ground.tutorialIsland = Tutorial();
        }

        // Calls the handler of the UI button with this name if it shows.
        public bool Press(string name)
        {
            foreach (KeyValuePair<GameObject, Action> button in buttons)
                if (button.Key.name == name && button.Key.activeInHierarchy)
                {
                    button.Value();
                    return true;
                }
            return false;
        }

        public bool IsButton(GameObject g) => buttons.ContainsKey(g);

        /// <summary>
        /// The lambdas capture player and game, so each handler runs the current manager method at
        /// the time of the press, not during building.
        /// </summary>
        UIHelper BuildHud(GameObject gameMenu, GameObject playerMenu)
        {
            var ui = new UIHelper();
            ui.powerLevel = Label(gameMenu, "powerLevel");
            ui.interactionButton = Button(gameMenu, "interactionButton", game.setInteractionWindow);
            GameObject materials = Panel(gameMenu, "materials");
            ui.metalHelper = Label(materials, "metal");
            ui.rubberHelper = Label(materials, "rubber");
            ui.acidHelper = Label(materials, "acid");
            ui.circuitsHelper = Label(materials, "circuits");
            ui.boltsHelper = Label(materials, "bolts");
            ui.cpuHelper = Label(materials, "cpu");
            ui.conductorHelper = Label(materials, "conductor");
            ui.reforcerHelper = Label(materials, "reforcer");
            ui.greaseHelper = Label(materials, "grease");
            // The plant panel starts hidden, unlike the material labels beside it.
            ui.plantHelper = Panel(materials, "plant", false);
            ui.helper = Panel(gameMenu, "helper", false);
            ui.helperText = Label(ui.helper, "helperText", "Click a corner of the screen to drive one tile that way.");

            // Each action button passes the recipe name used as itemName in CMS, so the two names
            // must match.
            ui.radarActive = Button(playerMenu, "radarActive", () => player.actionUsed("Radar"));
            ui.radarUsed = Panel(playerMenu, "radarUsed");
            ui.craftingActive = Button(playerMenu, "craftingActive", () => player.actionUsed("Crafting Core"));
            ui.craftingUsed = Panel(playerMenu, "craftingUsed");
            ui.rechargerActive = Button(playerMenu, "rechargerActive", () => player.actionUsed("Solar Panels"));
            ui.rechargerUsed = Panel(playerMenu, "rechargerUsed");
            ui.movement = Button(playerMenu, "movement", player.goToMovement);
            ui.craftingEnergyImage = Picture(playerMenu, "craftingEnergy");
            // These sprites are only created, never attached to the UI tree, so Describe never
            // lists them.
            ui.noCrafting = Art("noCrafting");
            ui.highCrafting = Art("highCrafting");

            ui.craftingHead = Panel(gameMenu, "craftingHead", false);
            Button(ui.craftingHead, "exit", player.exitCrafting);
            ui.craftingMain = Panel(gameMenu, "craftingMain", false);
            Button(ui.craftingMain, "parts", player.changePartSelector);
            Button(ui.craftingMain, "power", player.powerGenrateMenu);
            ui.partSelector = Panel(gameMenu, "partSelector", false);
            // Button returns the new object, so AddComponent puts an Image on the button itself,
            // and Describe shows the part as "[partOne]<sprite>".
            ui.partOne = Button(ui.partSelector, "partOne", () => player.changesPartsMenu("partOne")).AddComponent<Image>();
            ui.partTwo = Button(ui.partSelector, "partTwo", () => player.changesPartsMenu("partTwo")).AddComponent<Image>();
            ui.partThree = Button(ui.partSelector, "partThree", () => player.changesPartsMenu("partThree")).AddComponent<Image>();
            ui.changeSelector = Panel(gameMenu, "changeSelector", false);
            ui.itemTitle = Label(ui.changeSelector, "itemTitle");
            ui.itemDescription = Label(ui.changeSelector, "itemDescription");
            ui.craftImage = Picture(ui.changeSelector, "craftImage");
            // The labels are named after the cost they show, which differs from the field names
            // they fill.
            ui.metalCrafting = Label(ui.changeSelector, "metalCost");
            ui.acidCrafting = Label(ui.changeSelector, "acidCost");
            ui.rubberCrafting = Label(ui.changeSelector, "rubberCost");
            ui.circuitsCrafting = Label(ui.changeSelector, "circuitsCost");
            ui.boltsCrafting = Label(ui.changeSelector, "boltsCost");
            ui.rareCrafting = Picture(ui.changeSelector, "rareCost");
            ui.rareCraftingText = Label(ui.changeSelector, "rareCostCount");
            ui.imgConductor = Art("conductor");
            ui.imgReforcer = Art("reforcer");
            ui.imgGrease = Art("grease");
            ui.imgCpu = Art("cpu");
            Button(ui.changeSelector, "previous", () => player.changeItemCrafting(false));
            Button(ui.changeSelector, "next", () => player.changeItemCrafting(true));
            Button(ui.changeSelector, "craft", player.craftPart);
            ui.powerMain = Panel(gameMenu, "powerMain", false);
            Button(ui.powerMain, "generate", player.craftPower);
            foreach (GameObject screen in new[] { ui.partSelector, ui.changeSelector, ui.powerMain })
                Button(screen, "back", player.backToCraftingMain);
            return ui;
        }
    
        /// <summary>
        /// A null parent makes a root object; every UI object goes on the UI layer, and activity is
        /// set after parenting.
        /// </summary>
        GameObject Panel(GameObject parent, string name, bool active = true)
        {
            var g = new GameObject(name) { layer = UILayer };
            if (parent != null)
                g.transform.parent = parent.transform;
            g.SetActive(active);
            return g;
        }

        /// <summary>
        /// Buttons are always created active; left at the default 0, 0, their position is not
        /// printed by Describe.
        /// </summary>
        GameObject Button(GameObject parent, string name, Action onClick, float x = 0, float y = 0)
        {
            GameObject g = Panel(parent, name);
            g.transform.position = new Vector3(x, y, 0);
            // The indexer replaces any handler already stored for the same object instead of
            // throwing as Add would.
            buttons[g] = onClick;
            return g;
        }

        Text Label(GameObject parent, string name, string text = "")
        {
            Text label = Panel(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        Image Picture(GameObject parent, string name) => Panel(parent, name).AddComponent<Image>();

        static Sprite Art(string name) => new Sprite { name = name };

        /// <summary>
        /// The rare name becomes a count of 1 in exactly one of the four rare fields; a name
        /// matching none of them leaves all four at 0.
        /// </summary>
        craftingMenuStats Recipe(string name, string text, int metal, int acid, int bolts, int rubber, int circuits, string rare) =>
            new craftingMenuStats {
                image = Art(name), itemName = name, discription = text, metal = metal, acid = acid, bolts = bolts, rubber = rubber, circuits = circuits,
                cpu = rare == "cpu" ? 1 : 0, conductor = rare == "conductor" ? 1 : 0, reforcer = rare == "reforcer" ? 1 : 0, grease = rare == "grease" ? 1 : 0 };

        /// <summary>
        /// Needs a non-null parent, since parent.transform is read at once; objects default to
        /// layer 0 and active.
        /// </summary>
        static GameObject Child(GameObject parent, string name, int layer = 0, bool active = true)
        {
            var g = new GameObject(name) { layer = layer };
            g.transform.parent = parent.transform;
            g.SetActive(active);
            return g;
        }

        /// <summary>
        /// Everything made here lives under the inactive holder, so scripts only meet copies of it.
        /// </summary>
        GameObject Prefab(string name) => Child(holder, name);

        // Child 0 is the pivot that the camera and the interaction rays use; its child 0 is the
        // model that turns, holding the part models, all hidden.
        GameObject Robot()
        {
            GameObject robot = Prefab("robot");
            // The "Player" tag is how Describe finds the robot.
            robot.tag = "Player";
            robot.AddComponent<playerHeight>().groundOnly = 1 << GroundLayer;
            GameObject model = Child(Child(robot, "pivot"), "model");
            playerHelper helper = robot.AddComponent<playerHelper>();
            helper.visiblityCheck = new GameObject[0];
            helper.RP = new robotParts {
                core = Child(model, "core", 0, false), armour = Child(model, "armour", 0, false), claw = Child(model, "claw", 0, false),
                crafting = Child(model, "crafting", 0, false), fans = Child(model, "fans", 0, false), grinder = Child(model, "grinder", 0, false),
                powerpack = Child(model, "powerpack", 0, false), pulse = Child(model, "pulse", 0, false), radar = Child(model, "radar", 0, false),
                solarPanels = Child(model, "solarPanels", 0, false), storage = Child(model, "storage", 0, false), tracks = Child(model, "tracks", 0, false),
                wheels = Child(model, "wheels", 0, false), wheelsPopped = Child(model, "wheelsPopped", 0, false), armourBroken = Child(model, "armourBroken", 0, false) };
            // Only the fans model gets a behaviour of its own.
            helper.RP.fans.AddComponent<fanRotation>();
            return robot;
        }

        // A floor tile: a movement tile at ground height over a ground box whose top is at y.
        static GameObject Tile(GameObject parent, float x, float y, float z, string info = "", string tag = "Untagged")
        {
            var tile = new GameObject("tile") { tag = tag, layer = MovementLayer };
            tile.transform.position = new Vector3(x, y, z);
            // The special info marks what a tile is for, such as "Random" or "door" in Quarter,
            // and is empty for plain floor.
            tile.AddComponent<movementCaster>().specialInfo = info;
            tile.AddComponent<Collider>();
            var floor = new GameObject("ground") { layer = GroundLayer };
            // The ground box sits half a unit lower than the movement tile.
            floor.transform.position = new Vector3(x, y - .5f, z);
            floor.AddComponent<Collider>();
            floor.transform.parent = tile.transform;
            // Positions are set while the tile and floor are still unparented, so the coordinates
            // given are the world coordinates at building time.
            tile.transform.parent = parent.transform;
            return tile;
        }

        // One shape for every interaction: the rays find the child collider, a click finds the
        // notice; doors also block the way with a box slightly larger than a tile.
        GameObject Interaction(string info, GameObject createObject = null, bool blocking = false)
        {
            // The root is tagged "interaction" and carries the interactionObject that holds info
            // and the object it creates.
            GameObject root = Prefab(info);
            root.tag = "interaction";
            interactionObject io = root.AddComponent<interactionObject>();
            io.info = info;
            io.createObject = createObject;
            // An enabled MeshRenderer is what Describe needs to draw the object on the grid.
            root.AddComponent<MeshRenderer>();
            Child(root, "collider", InteractionLayer).AddComponent<Collider>();
            io.meshNotice = Child(root, "meshNotice", UILayer);
            // The notice sits on the UI layer with a 0.8 box, separate from the 1-unit-free
            // collider child on the interaction layer.
            io.meshNotice.AddComponent<Collider>().size = new Vector3(.8f, .8f, .8f);
            if (blocking)
            {
                // A blocking interaction adds a movement-layer tile that cannot be entered, 1.1
                // units across so it covers the whole cell.
                GameObject block = Child(root, "blocker", MovementLayer);
                block.AddComponent<movementCaster>().canMove = false;
                block.AddComponent<Collider>().size = new Vector3(1.1f, 1.1f, 1.1f);
            }
            return root;
        }

        terrianManager Prefabs()
        {
            var tm = new terrianManager();
            tm.valleyPoint = Prefab("valleyPoint");
            // The valley tile cannot be entered and carries "valleyMovement", which Describe draws
            // as '~'.
            GameObject valley = Child(tm.valleyPoint, "valleyMovement", MovementLayer);
            movementCaster valleyCaster = valley.AddComponent<movementCaster>();
            valleyCaster.specialInfo = "valleyMovement";
            valleyCaster.canMove = false;
            valley.AddComponent<Collider>();
            tm.bridge = Prefab("bridge");
            tm.rubbish = Prefab("rubbish");

            // The crate starts on the box, slides over the valley, then drops into it; its floor
            // tile is level with the island.
            GameObject crate = Prefab("crate");
            crateMovement slide = crate.AddComponent<crateMovement>();
            slide.Crate = Child(crate, "Crate");
            slide.moveHereFirst = Child(crate, "first");
            // The first stop is 0.4 above the crate's origin, and the final stop is left at the
            // crate's own position.
            slide.moveHereFirst.transform.localPosition = new Vector3(0, .4f, 0);
            slide.moveHereFinal = Child(crate, "final");
            Tile(crate, 0, .15f, 0);
            // The box interaction's created object is the whole crate, slide points and floor tile
            // included.
            tm.valleybox = Interaction("box", crate);

            // Both doors block movement and create an open version of themselves.
            tm.lightDoor = Interaction("lightDoor", Prefab("openLightDoor"), true);
            tm.heavyDoor = Interaction("heavyDoor", Prefab("openHeavyDoor"), true);
            tm.chest = Interaction("chest", Prefab("openChest"));
            tm.chest.AddComponent<chestScript>();
            tm.plant = Interaction("plant");
            tm.caller = Interaction("caller");
            tm.battery = Interaction("battery");
            tm.generator = Interaction("generator");
            tm.exitPoint = Interaction("exit");
            tm.acid = Interaction("acid");
            tm.metal = Interaction("metal");
            tm.circuits = Interaction("circuits");
            tm.bolts = Interaction("bolts");
            tm.rubber = Interaction("rubber");
            tm.cpu = Interaction("cpu");
            tm.conductor = Interaction("conductor");
            tm.reforcer = Interaction("reforcer");
            tm.grease = Interaction("grease");
            tm.materialTrap = Interaction("materialTrap", Prefab("sprungMaterialTrap"));
            tm.powerTrap = Interaction("powerTrap", Prefab("sprungPowerTrap"));
            // Nails are registered under "movementTrap", which Describe draws as '*'.
            tm.nails = Interaction("movementTrap");
            return tm;
        }

        // Laid out flat in world space, then kept in the piece's own x-y plane, as the island
        // pieces are built.
        GameObject FlatRoot(GameObject parent, string name)
        {
            GameObject root = Child(parent, name);
            // Turned -90 degrees about x, so that pieces built under it can be turned about their
            // local z axis.
            root.transform.rotation = Quaternion.Euler(-90, 0, 0);
            return root;
        }

        static void Place(GameObject prefab, GameObject parent, float x, float z)
        {
            // Instantiate makes a separate copy, so the prefab under the holder stays unchanged;
            // each copy sits at height 0 with the same -90 degree turn.
            GameObject copy = UnityEngine.Object.Instantiate(prefab);
            copy.transform.position = new Vector3(x, 0, z);
            copy.transform.rotation = Quaternion.Euler(-90, 0, 0);
            copy.transform.parent = parent.transform;
        }

        // One quarter of the island, x 1 to 4 and z 0 to 3 before it is turned.
        GameObject Quarter(GameObject piece)
        {
            // Each row string is one z line: row 0 is z = 3 and character i is x = i + 1, so the
            // 'S' in the first row is a respawn tile at (4, 3).
            GameObject quarter = FlatRoot(piece, "quarter");
            string[] rows = {
                "RRRS",
                "ETRR",
                "FBVR",
                "RCDR" };
            for (int row = 0; row < 4; row++)
                for (int x = 1; x <= 4; x++)
                {
                    int z = 3 - row;
                    switch (rows[row][x - 1])
                    {
                        case 'S': Tile(quarter, x, 0, z, "", "Respawn"); break;
                        case 'R': Tile(quarter, x, 0, z, "Random", "pointOfInterest"); break;
                        case 'D': Tile(quarter, x, 0, z, "door", "pointOfInterest"); break;
                        case 'T': Tile(quarter, x, 0, z, "trap", "pointOfInterest"); break;
                        case 'B': Tile(quarter, x, 0, z, "box", "pointOfInterest"); break;
                        case 'C': Tile(quarter, x, 0, z, "caller", "pointOfInterest"); break;
                        // An exit cell gets a plain floor tile and a copy of the exit prefab on
                        // top of it.
                        case 'E': Tile(quarter, x, 0, z); Place(ground.TM.exitPoint, quarter, x, z); break;
                        case 'V':
                            // A valley cell gets only a marker with no tile and no collider, so
                            // the cell has no floor of its own.
                            var marker = new GameObject("valley") { tag = "pointOfInterest" };
                            marker.transform.position = new Vector3(x, 0, z);
                            marker.AddComponent<movementCaster>().specialInfo = "valley";
                            marker.transform.parent = quarter.transform;
                            break;
                        // Any other letter, such as the 'F', becomes a plain floor tile.
                        default: Tile(quarter, x, 0, z); break;
                    }
                }
            return quarter;
        }

        GameObject Piece(params int[] turns)
        {
            GameObject piece = FlatRoot(holder, "piece");
            foreach (int turn in turns)
                Quarter(piece).transform.localRotation = Quaternion.Euler(0, 0, 90 * turn);
            return piece;
        }

        /// <summary>
        /// A 5 by 3 floor, x 0 to 4 and z -1 to 1, with the respawn tile at (0, 0) and one copy of
        /// each tutorial item placed on it.
        /// </summary>
        GameObject Tutorial()
        {
            GameObject island = FlatRoot(holder, "tutorialIsland");
            for (int x = 0; x <= 4; x++)
                for (int z = -1; z <= 1; z++)
                    Tile(island, x, 0, z, "", x == 0 && z == 0 ? "Respawn" : "Untagged");
            GameObject helper = Interaction("helper");
            // The helper prefab is built fresh for this island and given its text before it is
            // copied in, so only the copy is placed on the floor.
            helper.GetComponent<interactionObject>().helperString = "Press the interaction button beside things to use them.";
            Place(helper, island, 2, 0);
            Place(ground.TM.plant, island, 3, 1);
            Place(ground.TM.generator, island, 3, -1);
            Place(ground.TM.metal, island, 4, 0);
            Place(ground.TM.exitPoint, island, 4, 1);
            GameObject wall = Child(island, "wall");
            // The wall stands at z = 2, just beyond the floor's edge; its MeshFilter starts on the
            // main mesh, and the hidden mesh is kept beside it.
            wall.transform.position = new Vector3(2, 0, 2);
            hiddenObject hidden = wall.AddComponent<hiddenObject>();
            hidden.mainMesh = new Mesh { name = "wall" };
            hidden.hiddenMesh = new Mesh { name = "hiddenWall" };
            wall.AddComponent<MeshFilter>().mesh = hidden.mainMesh;
            return island;
        }
    }
}
