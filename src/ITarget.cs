/// <summary>
/// Lets an implementer be asked to attack and to enable its attack.
/// </summary>
public interface ITarget
{
    void DoAttack();
    void EnableAttack();
}
