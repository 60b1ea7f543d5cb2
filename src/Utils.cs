using UnityEngine;

public static class Utils
{
    /// <summary>
    /// max is excluded, so RandomInt(0, array.Length) is an index.
    /// </summary>
    public static int RandomInt(int min, int max)
    {
        return Random.Range(min, max);
    }
    
    public static float RandomFloat(float min, float max)
    {
        return Random.Range(min, max);
    }
    
    /// <summary>
    /// A random angle between min and max degrees about one axis.
    /// </summary>
    public static Quaternion RandomRotation(float min, float max, Axis axis)
    {
        Vector3 euler = Vector3.zero;
        euler[(int)axis] = RandomFloat(min, max);
        return Quaternion.Euler(euler);
    }
    
    public static Vector3 Direction(Vector3 from, Vector3 to)
    {
        return (to - from).normalized;
    }
    
    public static string Str(float value, int decimals)
    {
        return value.ToString("F" + decimals);
    }
    
    public static GameObject SpawnProjectile(GameObject prefab, Vector3 position, Vector3 direction, float speed, float damage, bool flipped)
    {
        // Faces its direction with the view's up; world forward is up in the flipped view.
        Vector3 up = flipped ? Vector3.forward : Vector3.up;
        GameObject projectile = Object.Instantiate(prefab, position, Quaternion.LookRotation(direction, up));
        
        Projectile stats = projectile.GetComponent<Projectile>();
        stats.damage = damage;
        stats.initialVelocity = speed;
        projectile.GetComponent<Rigidbody>().velocity = direction * speed;
        return projectile;
    }
    
    /// <summary>
    /// Drops y: both views lie in the x-z plane.
    /// </summary>
    public static Vector3 To2D(this Vector3 vector)
    {
        return new Vector3(vector.x, 0f, vector.z);
    }
}
