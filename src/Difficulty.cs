///<summary>
/// Which difficulty the player is playing game on
///</summary>
public enum Difficulty {
    /// <summary>
    /// Values rise from 0 to 3, and an unset field defaults to peaceful.
    /// </summary>
    peaceful,
    easy,
    normal,
    hard
}
