using UnityEngine;

/// <summary>
/// Pulls the body down in the current view: toward -y normally, toward -z when flipped, where world forward is up.
/// </summary>
public class Gravity : MonoBehaviour
{
    public bool applyGravity = true;
    private Rigidbody rb;
    
    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }
    
    private void FixedUpdate()
    {
        if (!applyGravity) return;
        
        Vector3 down = FlipManager.flipped ? Vector3.back : Vector3.down;
        rb.AddForce(Physics.gravity.magnitude * down, ForceMode.Acceleration);
    }
}
