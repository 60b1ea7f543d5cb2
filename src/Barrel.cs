using UnityEngine;

public class Barrel : MonoBehaviour
{
    [SerializeField] private GameObject[] staffs;
    
    /// <summary>
    /// Lets out one random staff where the barrel stands; the barrel is used up.
    /// </summary>
    public void Interact()
    {
        GameObject staff = staffs[Utils.RandomInt(0, staffs.Length)];
        Instantiate(staff, transform.position, Quaternion.identity, transform.parent).GetComponent<PrimaryItem>().Setup();
        Destroy(gameObject);
    }
}
