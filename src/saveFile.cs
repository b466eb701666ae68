/*
 * Carries a snapshot of energy, materials, fitted parts and map progress, and moves it between the
 * live playerManager and PlayerPrefs. getData copies from the playerManager on the
 * GameController-tagged object and advances the map counter, saveData writes every field under a
 * key of the same name, and loadData reads them back into a new instance of the kind
 * playerManager.turnOn consumes. For absent keys, the fields of the instance calling loadData act
 * as defaults, except energy, which falls back to 500.
 */
using UnityEngine;

[System.Serializable]
public class saveFile {
    public int currentEnergy;
    public int bolts;
    public int rubber;
    public int circuits;
    public int acid;
    public int metal;
    public int cpu;
    public int conductor;
    public int reforcer;
    public int grease;
	public int plant;
    public string partOne;
    public string partTwo;
    public string partThree;
    public int currentMapNumb;
    public int highCueMap;

    /// <summary>
    /// Fills the snapshot from the playerManager and must run before saveData; each call advances
    /// currentMapNumb by one.
    /// </summary>
    public void getData(){
        //find player manager
        playerManager pM = GameObject.FindGameObjectWithTag("GameController").GetComponent<playerManager>();
        currentEnergy = pM.currrentPower;
        //materials
        bolts = pM.mm.bolts;
        rubber = pM.mm.rubber;
        circuits = pM.mm.circuits;
        acid = pM.mm.acid;
        metal = pM.mm.metal;
        cpu = pM.mm.cpu;
        conductor = pM.mm.conductor;
        reforcer = pM.mm.reforcer;
        grease = pM.mm.grease;
		plant = pM.mm.plant;

        //parts
        //remove (Used) from string then save
        partOne = pM.partOne.Replace("(Used)", string.Empty);
        partTwo = pM.partTwo.Replace("(Used)", string.Empty);
        // When the counter has reached highCueMap, the next cue is moved 7 to 9 maps ahead, since
        // the integer Random.Range excludes 10; with both at 4, highCueMap becomes 11 to 13 and
        // currentMapNumb becomes 5.
        if (highCueMap == currentMapNumb)
        {
            highCueMap = highCueMap + (Random.Range(7,10));
        }
        currentMapNumb++;
        partThree = pM.partThree;
        Debug.Log("Data Found");
    }
    //save
    public void saveData()
    {
        // The keys equal the field names, and loadData reads the same keys, so renaming one makes
        // existing saves load that value as its default.
        PlayerPrefs.SetInt("currentEnergy",currentEnergy);
        PlayerPrefs.SetInt("bolts", bolts);
        PlayerPrefs.SetInt("rubber", rubber);
        PlayerPrefs.SetInt("circuits", circuits);
        PlayerPrefs.SetInt("acid", acid);
        PlayerPrefs.SetInt("metal", metal);
        PlayerPrefs.SetInt("cpu", cpu);
        PlayerPrefs.SetInt("conductor", conductor);
        PlayerPrefs.SetInt("reforcer", reforcer);
        PlayerPrefs.SetInt("grease", grease);
		PlayerPrefs.SetInt ("plant",plant);
        PlayerPrefs.SetString("partOne", partOne);
        PlayerPrefs.SetString("partTwo", partTwo);
        PlayerPrefs.SetString("partThree", partThree);
        PlayerPrefs.SetInt("currentMapNumb", currentMapNumb);
        PlayerPrefs.SetInt("highCueMap", highCueMap);
    }
    /// <summary>
    /// Reads each key into a fresh saveFile. Apart from energy's fixed 500, each fallback is the
    /// calling instance's own field, so a default-constructed caller yields zero counts where
    /// nothing was saved.
    /// </summary>
    public saveFile loadData()
    {
        saveFile saveData = new saveFile();
        saveData.currentEnergy = PlayerPrefs.GetInt("currentEnergy", 500);
        saveData.bolts = PlayerPrefs.GetInt("bolts", bolts);
        saveData.rubber = PlayerPrefs.GetInt("rubber", rubber);
        saveData.circuits = PlayerPrefs.GetInt("circuits", circuits);
        saveData.acid = PlayerPrefs.GetInt("acid", acid);
        saveData.metal = PlayerPrefs.GetInt("metal", metal);
        saveData.cpu = PlayerPrefs.GetInt("cpu", cpu);
        saveData.conductor = PlayerPrefs.GetInt("conductor", conductor);
        saveData.reforcer = PlayerPrefs.GetInt("reforcer", reforcer);
        saveData.grease = PlayerPrefs.GetInt("grease", grease);
		saveData.plant = PlayerPrefs.GetInt ("plant", plant);
        saveData.partOne = PlayerPrefs.GetString("partOne", partOne);
        saveData.partTwo = PlayerPrefs.GetString("partTwo", partTwo);
        saveData.partThree = PlayerPrefs.GetString("partThree", partThree);
        saveData.currentMapNumb = PlayerPrefs.GetInt("currentMapNumb", currentMapNumb);
        saveData.highCueMap = PlayerPrefs.GetInt("highCueMap", highCueMap);
        return(saveData);
    }
}
