/*
 * Sells one spawned object at a time for scrap from the ship inventory: an interaction deducts the
 * price and instantiates the prefab as a child of the spawn point, and later interactions are
 * refused while that object exists.
 */
using TMPro;
using UnityEngine;

public class BoughtItemSpawner : MonoBehaviour, IInteractable
{
    [SerializeField] private GameObject _toSpawn;
    [SerializeField] private Transform _spawnLocation;
    [SerializeField] private ShipInventory _shipInventory;
    [SerializeField] private int _cost;
    [SerializeField] private TextMeshPro _priceDisplay;

    private GameObject _spawnedItem;

    private void Awake()
    {
        _priceDisplay.text = _cost.ToString();
    }

    public bool Interact(Player player)
    {
        // Unity reports a destroyed object as null, so the lock lifts as soon as the spawned
        // object is destroyed.
        if(_spawnedItem != null)
        {
            return false;
        }

        // TryModifyValue refuses a change that would take the total below zero, so with 5 scrap
        // and a cost of 8 nothing spawns.
        if (_shipInventory.Inventory.TryModifyValue("Scrap", -_cost))
        {
            _spawnedItem = Instantiate(_toSpawn, _spawnLocation);
            return true;
        }

        return false;
    }

    public void DisplayDescription(InteractableDisplay display)
    {
        string description = $"Prints explosives to blow up large asteroids. Costs {_cost} scrap per print.";

        display.Display("Explosive Printer", description);
    }
}
