/*
 * Holds the damage an explosion deals; BlackKnight sets it for each spawned explosion.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [HideInInspector] public float damage = 100f;
}
