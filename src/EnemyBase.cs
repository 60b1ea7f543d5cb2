/*
 * Holds the damage one enemy hit deals, ten by default.
 */
using UnityEngine;

public class EnemyBase : MonoBehaviour
{
    public float attackDamage = 10f;
}
