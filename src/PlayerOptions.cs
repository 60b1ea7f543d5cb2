/*
 * Holds the player's chosen difficulty, normal by default, in serializable form.
 */
using System;

[Serializable]
public class PlayerOptions
{
    public Difficulty difficulty = Difficulty.normal;
}
