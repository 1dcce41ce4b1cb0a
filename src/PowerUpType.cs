/// <summary>
/// The power-up kinds; Scenes builds one prefab per kind in this order and names each prefab after
/// its value.
/// </summary>
public enum PowerUpType
{
    Magnet,
    Boost,
    Shield
}
