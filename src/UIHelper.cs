/*
 * Groups inspector-assigned references to the game's UI objects so playerManager can reach all of
 * them through its single UI field. Panels such as craftingMain, powerMain and partSelector are
 * switched on and off, Text fields receive counts and costs, and the Sprite fields are swapped
 * into the Image fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct UIHelper {
    public GameObject interactionButton;
    /// <summary>
    /// Shows power as current/max and is rewritten on every changePower call.
    /// </summary>
    public Text powerLevel;
    public GameObject movement;
    public GameObject craftingActive;
    public GameObject rechargerActive;
    public GameObject radarActive;
    public GameObject craftingUsed;
    public GameObject radarUsed;
    public GameObject rechargerUsed;
    /// <summary>
    /// The nine material texts ending in Helper are written together by materialGUIUpdate from the
    /// counts in mm.
    /// </summary>
    public Text metalHelper;
    public Text rubberHelper;
    public Text acidHelper;
    public Text circuitsHelper;
    public Text boltsHelper;
    public Text cpuHelper;
    public Text conductorHelper;
    public Text reforcerHelper;
    public Text greaseHelper;
	public GameObject plantHelper;
    public GameObject craftingHead;
    public GameObject craftingMain;
    public GameObject powerMain;
    public GameObject partSelector;
    public GameObject changeSelector;
    public Sprite imgConductor;
    public Sprite imgReforcer;
    public Sprite imgGrease;
    public Sprite imgCpu;
    public Text itemTitle;
    public Text itemDescription;
    /// <summary>
    /// Shows a single rare-material icon chosen by updateCraftingInfo; rareCraftingText beside it
    /// is always set to 1.
    /// </summary>
    public Image rareCrafting;
    public Text metalCrafting;
    public Text acidCrafting;
    public Text rubberCrafting;
    public Text circuitsCrafting;
    public Text boltsCrafting;
    public Text rareCraftingText;
    public Image craftingEnergyImage;
    /// <summary>
    /// noCrafting and highCrafting go into craftingEnergyImage, depending on whether a Crafting
    /// Core sits in either of the first two slots.
    /// </summary>
    public Sprite noCrafting;
    public Sprite highCrafting;
    public Image partOne;
    public Image partTwo;
    public Image partThree;
    public Image craftImage;
    public GameObject helper;
    public Text helperText;
}
