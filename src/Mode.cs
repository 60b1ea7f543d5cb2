/// <summary>
/// Chooses between two modes: Texture is zero and Mesh is one.
/// </summary>
public enum Mode {
    Texture,
    Mesh,
}
