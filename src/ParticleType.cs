///<summary> Potential types of elements in particle </summary>
public enum ParticleType {
    /// <summary>
    /// fire is 0, so an unset ParticleType field reads as fire.
    /// </summary>
    fire,
    water,
    arcane
}
