using UnityEngine;

/// <summary>
/// Builds each level's map as boxes: a random grid of floor and blocks inside walls, then has ObjectSpawner place
/// the level on it.
/// </summary>
public class MapGenerator : MonoBehaviour
{
    [SerializeField] private int width = 15;
    [SerializeField] private int height = 15;
    [SerializeField] private float cellSize = 2f;
    [SerializeField] private float blockChance = 0.25f;
    
    [SerializeField] private GameObject floorPrefab;
    [SerializeField] private GameObject blockPrefab;
    
    private GameObject map;
    
    private void Start()
    {
        // Loading the Level scene starts the run again at level 1.
        Generate(1);
    }
    
    public void Generate()
    {
        Generate(LevelManager.CurrentLevel + 1);
    }
    
    private void Generate(int level)
    {
        LevelManager.CurrentLevel = level;
        
        // Everything spawned on a map is parented to it, so it goes with it.
        if (map != null)
            Destroy(map);
        map = new GameObject("Map");
        
        MapGrid grid = new MapGrid(width, height, cellSize, blockChance);
        
        // The floor's top is at height zero.
        Vector3 middle = new Vector3((width - 1) * cellSize / 2f, -0.5f, (height - 1) * cellSize / 2f);
        GameObject floor = Instantiate(floorPrefab, middle, Quaternion.identity, map.transform);
        floor.transform.localScale = new Vector3(width * cellSize, 1f, height * cellSize);
        
        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                if (!grid.IsBlocked(x, z)) continue;
                GameObject block = Instantiate(blockPrefab, grid.CellPosition(x, z), Quaternion.identity, map.transform);
                block.transform.localScale = cellSize * Vector3.one;
            }
        }
        
        GetComponent<ObjectSpawner>().Spawn(grid, map.transform);
    }
}
