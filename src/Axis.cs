///<summary>
/// An enum of the axis in xyz coordinates
///</summary>
public enum Axis
{
    /// <summary>
    /// X, Y, Z are 0, 1, 2, the same order as the Vector3 indexer.
    /// </summary>
    X,
    Y,
    Z
}
