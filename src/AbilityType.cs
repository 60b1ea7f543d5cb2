/// <summary>
/// Lists eleven kinds of ability as enum values, numbered from zero in order.
/// </summary>
public enum AbilityType
{
    HOT,
    piercing,
    multishot,
    instashot,
    knockback,
    bounce,
    shield,
    AOE,
    invincibility,
    reborn,
    cannon
}
