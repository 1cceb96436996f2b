/*
 * Represents one shop item. Clicking it fills the shared info panel with its name and text and
 * binds the panel's buy button to it; buying checks coins, applies the effect, charges the price
 * and hides the item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopItem : MonoBehaviour
{
    public int price;
    public string text;
    public ItemType itemType;

    public Button infoButton;
    public Button buyButton;
    Button closeButton;

    public GameObject panel;
    public TextMeshProUGUI infoText;
    public TextMeshProUGUI nameText;
    TextMeshProUGUI priceText;

    PlayerCombat playerCombat;
    PlayerHealth playerHealth;
    GameManager gameManager;

    private void Start()
    {
        gameManager = GameManager.Instance;
        infoButton = GetComponent<Button>();
        infoButton.onClick.AddListener(ShowInfo);
        // The panel layout depends on child order: child 0 holds the name and info texts, child 1
        // is Buy and child 2 is Close.
        buyButton = panel.transform.GetChild(1).GetComponent<Button>();
        closeButton = panel.transform.GetChild(2).GetComponent<Button>();
        closeButton.onClick.AddListener(ClosePanel);

        nameText = panel.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();
        infoText = panel.transform.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>();

        GameObject player = GameManager.Instance.GetPlayer();
        playerCombat = player.GetComponent<PlayerCombat>();
        playerHealth = player.GetComponent<PlayerHealth>();

        // Items without children get no price label.
        if (transform.childCount > 0)
        {
            priceText = transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>();
            priceText.text = price.ToString();
        }
    }

    void ShowInfo()
    {
        // The panel is shared, so only the item opened last stays wired to Buy.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(Buy);
        nameText.text = gameObject.name;
        infoText.text = text;
        panel.SetActive(true);
    }

    void Buy()
    {
        // With too few coins, the panel stays open and nothing changes.
        if (gameManager.coins >= price)
        {
            ItemEffect();
            gameManager.SpendCoins(price);
            ClosePanel();
            // Hiding the item means each one can be bought only once.
            gameObject.SetActive(false);
        }
    }

    void ItemEffect()
    {
        switch (itemType)
        {
            case ItemType.MaxHealth:
                playerHealth.UpgradeHealth();
                break;
            case ItemType.Arcano:
                MagicManager.Instance.UpgradeArcano();
                break;
            // Equipment and Card, like any unlisted type, have no effect here.
            case ItemType.Equipment://not used
                break;
            case ItemType.Card:
                break;
            default:
                break;
        }
    }

    public void ClosePanel()
    {
        // Clearing Buy's listeners keeps a closed item from being bought later through the shared
        // panel.
        buyButton.onClick.RemoveAllListeners();
        panel.SetActive(false);
    }
}
