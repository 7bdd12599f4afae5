/// <summary>
/// An Obstacle table row; TerrainManager gets PrefabName from the pool for tower floors.
/// </summary>
public class Obstacle : GameData
{
    public string ID { get; set; }
    public string PrefabName { get; set; }
}
