/*
 * A world pickup carrying an ItemData; interacting offers that data to the player's inventory as a
 * list item, and the pickup is destroyed only when the inventory accepts it. ItemData is also
 * declared here.
 */
using UnityEngine;

public class Item : MonoBehaviour, IInteractable
{
    [SerializeField] private ItemData _data;

    public void DisplayDescription(InteractableDisplay display)
    {
        string description = $"Value: {_data.value}";

        if (_data.weight != 0)
        {
            // Weight is shown to one decimal, so 1.26 reads 1.3, and is left out when exactly
            // zero.
            description += $" | {_data.weight.ToString("F1")}";
        }

        display.Display(_data.name, description);
    }

    public void Initialize(ItemData data)
    {
        _data = data;
    }

    public bool Interact(Player player)
    {
        // AddItem is called without useCurrency, so the item needs a free slot.
        if (player.Inventory.AddItem(_data))
        {
            // Remove the item from the world after it's been added
            Destroy(gameObject);
            return true;
        }
        else
        {
            // Could not interact
            return false;
        }
    }
}

[System.Serializable]
public class ItemData
{
    public string name = "unnamed";
    public int value = 1;
    public bool isCurrency;
    public float weight;
}
