/*
 * Links this object back to the BlackKnight it belongs to.
 */
using UnityEngine;

public class KnightWeapon : MonoBehaviour
{
    public BlackKnight blackKnight;
}
