using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map's cells: floor or block, walled in on every side, with every floor cell reachable from the others.
/// </summary>
public class MapGrid
{
    public readonly int width;
    public readonly int height;
    public readonly float cellSize;
    private readonly bool[,] blocked;
    private readonly bool[,] reserved;
    
    public MapGrid(int width, int height, float cellSize, float blockChance)
    {
        this.width = width;
        this.height = height;
        this.cellSize = cellSize;
        blocked = new bool[width, height];
        reserved = new bool[width, height];
        
        // A middle cell walled in by chance leaves too little floor for a level, so that grid is drawn again.
        while (Carve(blockChance) < (width - 2) * (height - 2) / 2) { }
    }
    
    /// <summary>
    /// Draws blocks at random inside the walls; floor that the middle cell can't reach becomes block, so every
    /// floor cell can be reached. Returns the number of floor cells.
    /// </summary>
    private int Carve(float blockChance)
    {
        for (int x = 0; x < width; x++)
            for (int z = 0; z < height; z++)
                blocked[x, z] = x == 0 || z == 0 || x == width - 1 || z == height - 1 || Utils.RandomFloat(0f, 1f) < blockChance;
        
        bool[,] reached = new bool[width, height];
        int floor = 0;
        Stack<(int x, int z)> open = new Stack<(int x, int z)>();
        blocked[width / 2, height / 2] = false;
        open.Push((width / 2, height / 2));
        while (open.Count > 0)
        {
            var (x, z) = open.Pop();
            if (blocked[x, z] || reached[x, z]) continue;
            reached[x, z] = true;
            floor++;
            open.Push((x + 1, z));
            open.Push((x - 1, z));
            open.Push((x, z + 1));
            open.Push((x, z - 1));
        }
        for (int x = 0; x < width; x++)
            for (int z = 0; z < height; z++)
                blocked[x, z] = !reached[x, z];
        return floor;
    }
    
    public bool IsBlocked(int x, int z)
    {
        return blocked[x, z];
    }
    
    public Vector3 CellPosition(int x, int z)
    {
        return new Vector3(x * cellSize, 0f, z * cellSize);
    }
    
    /// <summary>
    /// A random free floor cell at least margin cells from the walls; reserve keeps it from being handed out again.
    /// </summary>
    public Vector3 GetRandomPosition(int margin, bool reserve)
    {
        List<(int x, int z)> free = new List<(int x, int z)>();
        for (int x = margin; x < width - margin; x++)
            for (int z = margin; z < height - margin; z++)
                if (!blocked[x, z] && !reserved[x, z])
                    free.Add((x, z));
        
        var cell = free[Utils.RandomInt(0, free.Count)];
        if (reserve)
            reserved[cell.x, cell.z] = true;
        return CellPosition(cell.x, cell.z);
    }
}
