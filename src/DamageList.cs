/*
 * Data asset holding the damage values for cannon shots, acid drops and acid pools.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DamageList", menuName = "Custom/DamageList")]
public class DamageList : ScriptableObject
{
    public float cannonDamage = 20f;
    public float acidDropDamage = 10f;
    public float acidPoolDamage = 0.5f;
}
