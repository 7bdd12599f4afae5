/*
 * Base of the data classes made from the CSV tables, and the names of those tables. Both stand in
 * the global namespace, because the generated classes have no namespace and DataManager finds them
 * by their bare name.
 */

/// <summary>
/// Base of every row class made by DataClassCreator. It has no members of its own, because
/// DataManager.GetCurrentData fills the properties of the row class in order from the row's cells.
/// </summary>
public abstract class GameData
{
}

/// <summary>
/// The tables DataManager reads. Each name is both the CSV file name and the row class name.
/// </summary>
public enum GameDataType
{
    Level,
    Obstacle,
    Prop
}
