/*
 * Switches between two camera objects when the perspective changes: camera1 for the normal view,
 * camera2 while FlipManager.flipped is set. Start forces the normal camera whatever the current
 * flip state is.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    [SerializeField] private GameObject camera1;
    [SerializeField] private GameObject camera2;
    
    private void OnEnable()
    {
        FlipManager.OnPerspectiveChanged += ChangePerspective;
    }
    
    private void OnDisable()
    {
        FlipManager.OnPerspectiveChanged -= ChangePerspective;
    }
    
    private void Start()
    {
        camera1.gameObject.SetActive(true);
        camera2.gameObject.SetActive(false);
    }
    
    public void ChangePerspective()
    {
        bool flipped = FlipManager.flipped;
        camera1.gameObject.SetActive(!flipped);
        camera2.gameObject.SetActive(flipped);
    }
}
