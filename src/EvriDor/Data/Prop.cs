/// <summary>
/// A Prop table row: Interval N puts PrefabName on every Nth floor, and 0 puts it on the girl's
/// floor.
/// </summary>
public class Prop : GameData
{
    public string ID { get; set; }
    public string PrefabName { get; set; }
    public int Interval { get; set; }
}
