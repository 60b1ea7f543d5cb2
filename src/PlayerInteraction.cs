/*
 * Handles pickups and barrel use. Entering a barrel trigger remembers it for the Interact action.
 * Touching a primary item picks it up when none is held, and the Drop action releases it. The
 * weapon's name selects which held-item display is shown, and dropping hides every display.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

public class PlayerInteraction : MonoBehaviour
{
    /// <summary>
    /// The barrel currently in range, or null; set and cleared by the Barrel trigger enter and exit
    /// events.
    /// </summary>
    GameObject activeObject;
    PlayerInput playerInput;
    InputAction interaction, drop;
    /// <summary>
    /// Kept so OnDestroy can remove exactly these handlers.
    /// </summary>
    Action<InputAction.CallbackContext> onInteract, onDrop;

    [SerializeField] GameObject[] itemDisplays;
    private void Awake() {
        playerInput = GetComponent<PlayerInput>();
        interaction = playerInput.actions["Interact"];
        drop = playerInput.actions["Drop"];
    }
    private void OnEnable(){
        interaction.Enable();
        drop.Enable();
    }
    private void OnDisable(){
        interaction.Disable();
        drop.Disable();
    }

    void Start()
    {
        // Interact does nothing unless the remembered object is a barrel.
        interaction.performed += onInteract = _ => {
            if (activeObject != null && activeObject.CompareTag("Barrel")){
                activeObject.GetComponent<Barrel>().Interact();
            }
        };

        drop.performed += onDrop = _ => DropPrimary();
    }

    void OnDestroy(){
        // The actions can outlive this player, so its handlers go with it.
        interaction.performed -= onInteract;
        drop.performed -= onDrop;
    }

    void PickUpPrimary(GameObject primaryObject){
        PlayerAttack pattack = GetComponent<PlayerAttack>();
        // A held weapon blocks pickup; the player must drop it first.
        if (pattack.hasPrimary){
            return;
        }

        // Because nothing is held at this point, this mainly hides any leftover item displays
        // before one is shown.
        DropPrimary();

        PrimaryStats stats = primaryObject.GetComponent<PrimaryItem>().stats;
        pattack.GetPrimary(stats);
        Destroy(primaryObject);

        // The name picks the display slot 0, 1 or 2. An unknown name throws after the stats are
        // already taken and the item destroyed.
        switch (stats.itemName){
            case "Water Staff":
                itemDisplays[0].SetActive(true);
                break;
            case "Fire Staff":
                itemDisplays[1].SetActive(true);
                break;
            case "Arcane Staff":
                itemDisplays[2].SetActive(true);
                break;
            default:
                throw new Exception("Invalid item name.");
        }
    }

    void DropPrimary(){
        GetComponent<PlayerAttack>().DropPrimary();

        foreach (GameObject display in itemDisplays){
            display.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other){
        if (other.CompareTag("Barrel")){
            activeObject = other.gameObject;
        } else if (other.CompareTag("PrimaryItem")){
            PickUpPrimary(other.gameObject);
        }
    }

    void OnTriggerStay(Collider other){
        // Retries each step while overlapping, so an item the player is already standing on is
        // picked up right after a drop.
        if (other.CompareTag("PrimaryItem")){
            PickUpPrimary(other.gameObject);
        }        
    }

    void OnTriggerExit(Collider other){
        if (other.CompareTag("Barrel")){
            // Leaving any barrel clears the reference, whichever barrel it was.
            activeObject = null;
        }
    }
}
