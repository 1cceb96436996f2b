using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Chest : MonoBehaviour
{
    /// <summary>
    /// Each button has the TextMeshProUGUI for its spell name as its first child.
    /// </summary>
    [SerializeField] Button[] spellButtons;

    public void ShowUnlockeableSpells()
    {
        foreach (Button spellButton in spellButtons)
        {
            Spell spell = MagicManager.Instance.GetRandomSpell();
            spellButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = spell.name;
            // One pick a chest: choosing a spell hides every button.
            spellButton.onClick.AddListener(() =>
            {
                MagicManager.Instance.AddSpellToDeck(spell);
                HideSpells();
            });
            spellButton.gameObject.SetActive(true);
        }
    }

    public void HideSpells()
    {
        foreach (Button spellButton in spellButtons)
        {
            spellButton.onClick.RemoveAllListeners();
            spellButton.gameObject.SetActive(false);
        }
    }
}
