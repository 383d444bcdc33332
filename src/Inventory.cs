/*
 * Holds two kinds of contents: a slot-limited list of ItemData objects and named running totals
 * such as scrap currency. AddItem routes an item into one or the other, TryModifyValue spends or
 * grants totals, and DisplayIncome shows the gains summed since its last call on a label that
 * Update hides after a set time. Player stat events, subscribed through SubscribeToPlayerUpgrades
 * and released in OnDestroy, raise the slot count and a multiplier on listed items' value.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Inventory : MonoBehaviour
{
    [SerializeField] private int _inventorySlots = 0;
    [SerializeField] private List<ItemData> _inventory = new List<ItemData>();
    [SerializeField]  private Dictionary<string, int> _values = new Dictionary<string, int>();
    [SerializeField] private TextMeshPro _incomeDisplay;
    [SerializeField] private float _displayTime;
    /// <summary>
    /// Name of the last currency added, shown after the amount in the income label.
    /// </summary>
    private string _latestItem = "";

    private float _timeDisplayed = 0f;
    /// <summary>
    /// Fraction added to an item's value when it enters the list; 0.5 makes a 40-value item worth
    /// 60.
    /// </summary>
    private float _scrapValueIncrease = 0f;
    private int _gainSinceLastDisplay = 0;

    public int TotalSlots
    {
        get
        {
            return _inventorySlots;
        }
    }

    public int FilledSlots
    {
        get
        {
            return _inventory.Count;
        }
    }

    private UnityEvent<ItemData> OnItemAdded;
    private UnityEvent<ItemData> OnItemRemoved;

    public bool AddItem(ItemData item, bool useCurrency = false)
    {
        // The slot limit is checked only when useCurrency is false; currency added to the totals
        // takes no slot.
        if (!useCurrency && _inventorySlots <= _inventory.Count)
        {
            return false;
        }

        // Both the flag and the item's isCurrency are needed for the totals path; otherwise even a
        // currency item becomes a list entry, which is what GetTotalValueOfItems sums.
        if (useCurrency && item.isCurrency == true)
        {
            if (_values.TryGetValue(item.name, out int savedTotal))
            {
                savedTotal += item.value;
                _values[item.name] = savedTotal;
                print(item.name + ": " + savedTotal);
            }
            else
            {
                _values.Add(item.name, item.value);
                print(item.name + ": " + item.value);
            }

            // The gain keeps adding up until DisplayIncome resets it, so several pickups between
            // displays show as one sum.
            _gainSinceLastDisplay += item.value;
            _latestItem = item.name;
        }
        else
        {
            // The increase is written into the passed ItemData itself and the cast truncates:
            // value 15 with 0.1 gives 16.5, stored as 16.
            item.value = (int) (item.value * (1 + _scrapValueIncrease));
            _inventory.Add(item);
        }

        OnItemAdded?.Invoke(item);

        return true;
    }

    public void DisplayIncome()
    {
        if (_incomeDisplay != null)
        {
            _incomeDisplay.text = $"+{_gainSinceLastDisplay} {_latestItem}";
            _incomeDisplay.gameObject.SetActive(true);

            // Resetting the timer keeps the label visible for another _displayTime seconds counted
            // from this call.
            _timeDisplayed = 0;
            _gainSinceLastDisplay = 0;
        }
    }

    private void Update()
    {
        if(_incomeDisplay && _incomeDisplay.gameObject.activeInHierarchy)
        {
            _timeDisplayed += Time.deltaTime;

            if( _timeDisplayed > _displayTime)
            {
                _incomeDisplay.gameObject.SetActive(false);
            }
        }
    }

    public ItemData RemoveItem(ItemData item)
    {
        ItemData itemData = null;

        // Matches by reference, so only the same ItemData object is found; an equal-looking copy
        // gives null, and OnItemRemoved is raised with that null too.
        foreach (var invItem in _inventory)
        {
            if (invItem == item)
            {
                itemData = invItem;
                break;
            }
        }

        if (itemData != null)
        {
            _inventory.Remove(itemData);
        }

        OnItemRemoved?.Invoke(itemData);

        return itemData;
    }

    public int GetValue(string valueToGet)
    {
        if (_values.TryGetValue(valueToGet, out int currentValue))
        {
            return currentValue;
        }

        return 0;
    }

    public int GetTotalValueOfItems(string currency)
    {
        int total = 0;

        foreach (var item in _inventory)
        {
            // Sums list entries only; totals kept by name in the values map are read through
            // GetValue instead.
            if (item.isCurrency == true && item.name == currency)
            {
                total += item.value;
            }
        }

        return total;
    }

    public bool TryModifyValue(string valueToModify, int change, bool canGoNegative = false)
    {
        // For an existing total a change that would go below zero is refused and nothing changes:
        // 30 with -40 fails, 30 with -20 leaves 10.
        if (_values.TryGetValue(valueToModify, out int currentValue))
        {
            if (currentValue + change < 0)
            {
                // Can't spend that amount if the value would go negative
                return false;
            }

            _values[valueToModify] += change;
            return true;
        }
        else
        {
            // An unknown name with a negative change and no canGoNegative is created at zero and
            // fails; any other change creates the entry holding the change itself.
            if(!canGoNegative && change < 0)
            {
                _values.Add(valueToModify, 0);
                return false;
            }

            _values.Add(valueToModify, change);
            return true;
        }
    }

    /// <summary>
    /// Subscribes to a static event until this inventory is destroyed; the player argument is not
    /// used.
    /// </summary>
    public void SubscribeToPlayerUpgrades(Player player)
    {
        Player.OnPlayerStatUpgrade += Player_OnPlayerStatUpgrade;
    }

    private void OnDestroy()
    {
        Player.OnPlayerStatUpgrade -= Player_OnPlayerStatUpgrade;
    }

    private void Player_OnPlayerStatUpgrade(object sender, Player.PlayerStatUpgradeEventArgs e)
    {
        if (e.StatName == "inventorySlots")
        {
            // Each event's value is added to the current count, both for the start-up broadcast of
            // stored stats and for later upgrade deltas; the cast truncates, so 2.7 adds 2.
            _inventorySlots += (int)e.StatValue;
        }
        else if (e.StatName == "scrapValueIncrease")
        {
            _scrapValueIncrease += e.StatValue;
        }
    }

    public List<ItemData> GetItems()
    {
        // Returns the live list, so a caller that edits it changes this inventory without raising
        // any event.
        return _inventory;
    }

    public void ClearInventory()
    {

        _inventory.Clear();
    }
}
