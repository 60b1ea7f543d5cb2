/*
 * Data asset describing one pickable ability: its icon, display text, type and whether copies of
 * it can stack.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Ability", menuName = "Custom/Ability")]
public class Ability : ScriptableObject
{
    public Sprite icon;
    public string abilityName;
    public string description;
    public AbilityType type;
    public bool stackable;
}
