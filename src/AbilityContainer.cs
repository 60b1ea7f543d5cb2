/*
 * Shows one offered ability as a card in the choice panel. On click, it passes that ability to the
 * scene's AbilityManager, which records the pick.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AbilityContainer : MonoBehaviour
{
    public Ability ability;
    
    [SerializeField] private Image abilityImage;
    [SerializeField] private TextMeshProUGUI abilityName;
    [SerializeField] private TextMeshProUGUI abilityDescription;
    
    public void Setup(Ability ability)
    {
        this.ability = ability;
        
        abilityImage.sprite = ability.icon;
        abilityName.text = ability.abilityName;
        abilityDescription.text = ability.description;
    }
    
    public void OnClick()
    {
        // With no ability assigned there is nothing to pick, so the click is ignored.
        if (ability == null) return;
        
        FindAnyObjectByType<AbilityManager>().SelectAbility(ability);
    }
}
