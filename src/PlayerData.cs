using System;

/// <summary>
/// The player's points and stats; attack and damage are factors on the held primary.
/// </summary>
[Serializable]
public class PlayerData
{
    public int points;
    public float health = 100f;
    public float mana = 100f;
    public float attack = 1f;
    public float damage = 1f;
    public float movement = 8f;
    public float jump = 10f;
    public float levitation = 5f;
}
