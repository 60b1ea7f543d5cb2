using UnityEngine;

/// <summary>
/// Stats in a data structure
/// </summary>
public enum PlayerStat
{
    /// <summary>
    /// damage is 0; appending keeps saved numbers, while reordering shifts them.
    /// </summary>
    damage,
    attackSpeed,
    movement,
    jump,
    levitation,
    health,
    mana,
}
