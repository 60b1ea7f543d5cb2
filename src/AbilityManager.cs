/*
 * Offers random ability choices between levels and keeps the player's active abilities. When
 * ExitPortal raises OnExit, ShowPanel pauses play and fills the panel with up to three
 * AbilityContainer cards. Clicking a card calls SelectAbility, which stores the ability, rebuilds
 * the icon row, resumes time, clears the cards and generates the next map. Active abilities live
 * in a static queue, so the static queries work without an instance, but Start clears it, so each
 * scene begins with none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AbilityManager : MonoBehaviour
{
    /// <summary>
    /// Cap on held abilities; once it is passed, the oldest pick is dropped first.
    /// </summary>
    [SerializeField] private int maxAbilities = 3;
    
    [Header("UI")]
    [SerializeField] private GameObject abilityPanel;
    [SerializeField] private GameObject abilityContainerPrefab;
    [SerializeField] private GameObject abilityDisplay;
    
    [Header("Ability lists")]
    [SerializeField] private List<Ability> allAbilities = new();
    private static Queue<Ability> activeAbilities = new();
    
    private void OnEnable()
    {
        ExitPortal.OnExit += ShowPanel;
    }
    
    private void OnDisable()
    {
        ExitPortal.OnExit -= ShowPanel;
    }
    
    private void Start()
    {
        abilityPanel.SetActive(false);
        activeAbilities.Clear();
    }

    private void ShowPanel()
    {
        // Setting timeScale to 0 freezes physics and scaled timers while the choice is made;
        // SelectAbility restores both.
        PauseManager.active = false;
        Time.timeScale = 0f;
        
        abilityPanel.SetActive(true);
        var possible = GetPossible(3);
        foreach (var ability in possible)
        {
            var container = Instantiate(abilityContainerPrefab, abilityPanel.transform);
            container.GetComponent<AbilityContainer>().Setup(ability);
        }
    }
    
    /// <summary>
    /// Returns up to count candidates in random order. Example: five assets, two of them held and
    /// not stackable, leave three, and a count of 3 takes Clamp(3, 0, 3) = 3; if only two were left
    /// it would take two.
    /// </summary>
    public List<Ability> GetPossible(int count)
    {
        // Get all abilities that are not in active abilities
        List<Ability> possible = new();
        foreach (var ability in allAbilities)
        {
            // Held non-stackable abilities are skipped, while stackable ones stay on offer even
            // when already held.
            if (activeAbilities.Contains(ability) && !ability.stackable) continue;
            possible.Add(ability);
        }
        
        // Randomize (Order by random noise)
        possible = possible.OrderBy(x => Random.value).ToList();
        
        // Return ability shuffled selection
        possible = possible.GetRange(0, Mathf.Clamp(count, 0, possible.Count));
        return possible;
    }

    public void SelectAbility(Ability ability)
    {
        activeAbilities.Enqueue(ability);
        // Example: with maxAbilities 3 and picks A, B and C held, choosing D makes four, so A is
        // dequeued, leaving B, C and D.
        if (activeAbilities.Count > maxAbilities)
            activeAbilities.Dequeue();
        
        UpdateDisplay();
        
        PauseManager.active = true;
        Time.timeScale = 1f;
        
        abilityPanel.SetActive(false);
        // Removes this offer's cards so the next ShowPanel starts with an empty panel.
        foreach (Transform child in abilityPanel.transform)
            Destroy(child.gameObject);
        
        FindAnyObjectByType<MapGenerator>().Generate();
    }
    
    /// <summary>
    /// Rebuilds the icon row from scratch with one plain Image per queue entry, in queue order, so
    /// stacked copies show as repeated icons.
    /// </summary>
    public void UpdateDisplay()
    {
        foreach (Transform child in abilityDisplay.transform)
            Destroy(child.gameObject);
        
        foreach (var ability in activeAbilities)
        {
            var go = new GameObject("Image", typeof(Image));
            go.transform.SetParent(abilityDisplay.transform);
            go.GetComponent<Image>().sprite = ability.icon;
            // SetParent keeps world scale by default, so the local scale is reset to one to keep
            // icons at their normal size under a scaled canvas.
            go.GetComponent<RectTransform>().localScale = Vector3.one;
        }
    }
    
    /// <summary>
    /// Counts every matching entry, so stacked copies of the same type each add one.
    /// </summary>
    public static int AbilityCount(AbilityType type)
    {
        return activeAbilities.ToList().FindAll(a => a.type == type).Count;
    }
    
    public static bool HasAbility(AbilityType type)
    {
        return activeAbilities.ToList().Exists(a => a.type == type);
    }
    
    public static void RemoveAbility(AbilityType type)
    {
        var ability = activeAbilities.ToList().Find(a => a.type == type);
        activeAbilities = new Queue<Ability>(activeAbilities.Where(a => a != ability));
        // Needs an AbilityManager in the scene to refresh the icon row after the removal.
        FindAnyObjectByType<AbilityManager>().UpdateDisplay();
    }
}
