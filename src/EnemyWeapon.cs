using UnityEngine;

public class EnemyWeapon : MonoBehaviour
{
    /// <summary>
    /// The enemy that swings this weapon; its attackDamage is what a hit costs.
    /// </summary>
    public EnemyBase enemyBase;
}
