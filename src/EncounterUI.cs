/*
 * Shows an unlocked spell's name and hides it again; activation comes first because an inactive
 * panel's text is not found.
 */
using UnityEngine;
using TMPro;

public class EncounterUI : MonoBehaviour
{
    public GameObject spellUnlockedObject;

    public void ShowUnlockedSpell(Spell spell)
    {
        spellUnlockedObject.SetActive(true);
        spellUnlockedObject.GetComponentInChildren<TextMeshProUGUI>().text = spell.name;
    }

    public void ResetUI()
    {
        spellUnlockedObject.SetActive(false);
    }
}
