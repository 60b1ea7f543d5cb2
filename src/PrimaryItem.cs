/*
 * Places a pickup: Setup keeps the configured x and z rotation, picks a random y angle from 0 to
 * 360, and applies a uniform scale.
 */
using UnityEngine;

public class PrimaryItem : MonoBehaviour
{
    [SerializeField] Vector3 initRotation;
    [SerializeField] float initScale;
    public PrimaryStats stats;

    public void Setup(){
        Vector3 axis = new Vector3(initRotation.x, Utils.RandomFloat(0, 360), initRotation.z);
        transform.rotation = Quaternion.Euler(axis);
        transform.localScale = initScale * Vector3.one;
    }
}
