/// <summary>
/// Toggle is set to -1, so Normal takes zero and Flipped one.
/// </summary>
public enum Perspective {
    Toggle=-1,
    Normal,
    Flipped
}
