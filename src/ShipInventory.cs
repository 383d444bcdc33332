using UnityEngine;

/// <summary>
/// The ship's store: takes every item the player carries, banking scrap under its name, and shows
/// what came in.
/// </summary>
public class ShipInventory : MonoBehaviour, IInteractable
{
    [SerializeField] private Inventory _inventory;

    public Inventory Inventory
    {
        get
        {
            return _inventory;
        }
    }

    public bool Interact(Player player)
    {
        foreach (var item in player.Inventory.GetItems())
        {
            _inventory.AddItem(item, true);
        }

        player.Inventory.ClearInventory();
        _inventory.DisplayIncome();

        return true;
    }

    public void DisplayDescription(InteractableDisplay display)
    {
        display.Display("Ship", $"Scrap in ship: {_inventory.GetValue("Scrap")}");
    }
}
