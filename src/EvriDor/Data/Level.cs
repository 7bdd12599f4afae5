/// <summary>
/// A Level table row, filled from its cells in property order; Obstacles and Props hold IDs joined
/// with '|'.
/// </summary>
public class Level : GameData
{
    public string ID { get; set; }
    public int FloorAmount { get; set; }
    public string BgFiles { get; set; }
    public string Obstacles { get; set; }
    public string Props { get; set; }
    public int FloorOfGirl { get; set; }
}
