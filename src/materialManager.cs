/// <summary>
/// Counts held materials; playerManager spends and displays them, and saveFile copies them.
/// </summary>
[System.Serializable]
public struct materialManager {
    public int metal;
    public int rubber;
    public int acid;
    public int circuits;
    public int bolts;
    public int cpu;
    public int conductor;
    public int reforcer;
    public int grease;
	public int plant;
}
