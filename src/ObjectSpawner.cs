/*
 * MapGenerator calls Spawn after each map is built. It stores the grid in a static field, then
 * places each prefab on a random floor cell at least one cell in from the walls and reserves that
 * cell, so no two placed prefabs share one. The order is the entry portal, the exit portal, the
 * boss on levels that are multiples of five, then cannons, acid generators, coin piles each with a
 * trap door on the same spot, and barrels. OnSpawned fires only after all of them are in place.
 * The entry portal's position is kept in a static field for other code to read.
 */
using System;
using UnityEngine;

/// <summary>
/// Places a level on the map: portals, the boss on boss levels, hazards, trap doors over coin piles and barrels.
/// </summary>
public class ObjectSpawner : MonoBehaviour
{
    public static MapGrid grid;
    public static Vector3 entryPortalPosition;
    public static Action OnSpawned;
    
    [Header("Prefabs")]
    [SerializeField] private GameObject entryPortalPrefab;
    [SerializeField] private GameObject exitPortalPrefab;
    [SerializeField] private GameObject blackKnightPrefab;
    [SerializeField] private GameObject cannonPrefab;
    [SerializeField] private GameObject acidGeneratorPrefab;
    [SerializeField] private GameObject trapDoorPrefab;
    [SerializeField] private GameObject coinPilePrefab;
    [SerializeField] private GameObject barrelPrefab;
    
    [Header("Counts")]
    [SerializeField] private int cannonCount = 2;
    [SerializeField] private int acidGeneratorCount = 2;
    [SerializeField] private int trapDoorCount = 2;
    [SerializeField] private int barrelCount = 2;
    
    public void Spawn(MapGrid mapGrid, Transform map)
    {
        grid = mapGrid;
        
        entryPortalPosition = Place(entryPortalPrefab, map).transform.position;
        Place(exitPortalPrefab, map);
        if (LevelManager.IsBossLevel)
            Place(blackKnightPrefab, map);
        
        // Cannons face one of the four directions along the grid.
        for (int i = 0; i < cannonCount; i++)
            Place(cannonPrefab, map).transform.rotation = Quaternion.Euler(0f, 90f * Utils.RandomInt(0, 4), 0f);
        for (int i = 0; i < acidGeneratorCount; i++)
            Place(acidGeneratorPrefab, map);
        for (int i = 0; i < trapDoorCount; i++)
        {
            GameObject coinPile = Place(coinPilePrefab, map);
            // The trap door is created directly at its coin pile's position rather than placed, so
            // it takes no cell of its own and knows the pile it covers.
            Instantiate(trapDoorPrefab, coinPile.transform.position, Quaternion.identity, map).GetComponent<TrapDoor>().coinPile = coinPile;
        }
        for (int i = 0; i < barrelCount; i++)
            Place(barrelPrefab, map);
        
        OnSpawned?.Invoke();
    }
    
    private GameObject Place(GameObject prefab, Transform map)
    {
        // A margin of 1 skips the outer ring of cells, which MapGrid always makes wall.
        return Instantiate(prefab, grid.GetRandomPosition(1, true), Quaternion.identity, map);
    }
}
