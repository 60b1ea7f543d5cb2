/*
 * Player projectile. At start it schedules its own destruction after 5 seconds and picks child
 * effect and material by the shared static particle type. A collision destroys it unless bounce is
 * active and it hit a MeshDisplay surface, in which case it reflects at its initial speed.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Projectile : MonoBehaviour
{
    public static ParticleType particleType;

    public float damage;
    public float initialVelocity;
    Rigidbody rb;
    [SerializeField] Material[] materials;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        Invoke(nameof(DestroyWrapper), 5);
        MeshRenderer mr = GetComponent<MeshRenderer>();

        // The children and materials are matched by index, fire 0, water 1, arcane 2; any other
        // type keeps the default look.
        switch (particleType){
            case ParticleType.fire:
                transform.GetChild(0).gameObject.SetActive(true);
                mr.material = materials[0];
                break;
            case ParticleType.water:
                transform.GetChild(1).gameObject.SetActive(true);
                mr.material = materials[1];
                break;
            case ParticleType.arcane:
                transform.GetChild(2).gameObject.SetActive(true);
                mr.material = materials[2];
                break;
        }
    }

    void DestroyWrapper(){
        if (gameObject != null){
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision){
        // Without bounce, or on any surface not tagged MeshDisplay, the projectile is destroyed.
        if (!AbilityManager.HasAbility(AbilityType.bounce) || !collision.collider.CompareTag("MeshDisplay")){
            Destroy(gameObject);
            return;
        }
        
        if (collision.contactCount > 0){
            ContactPoint contact = collision.GetContact(0);
            // The negated relative velocity is the incoming direction, reflected about the contact
            // normal; the speed is then reset to initialVelocity so bounces keep the same speed.
            // With no contacts the velocity is left unchanged.
            Vector3 bounceDirection = Vector3.Reflect(-collision.relativeVelocity.normalized, contact.normal);
            rb.velocity = bounceDirection.normalized * initialVelocity;
        }
    }
}
