/*
 * Checks inventory rules on a fresh scene from GameTests.Start. The ship's inventory acts as a
 * bank of named totals, and the player's pockets as three slots whose currency counts with the 0.5
 * value bonus.
 */
using Xunit;

/// <summary>
/// The inventory rules that picking up, banking and printing rest on.
/// </summary>
public class InventoryTests
{
    [Fact]
    public void TryModifyValueKeepsAnExistingTotalAtZeroOrAbove()
    {
        Inventory ship = GameTests.Start().Ship.Inventory;

        // Without the flag, lowering a missing Scrap total is refused.
        Assert.False(ship.TryModifyValue("Scrap", -5));
        Assert.Equal(0, ship.GetValue("Scrap"));
        Assert.True(ship.TryModifyValue("Scrap", 10));
        // With the flag, a total of 10 still cannot drop by 11 to −1, while a new Debt key may
        // start at −5. An unknown name reads 0.
        Assert.False(ship.TryModifyValue("Scrap", -11, true));
        Assert.True(ship.TryModifyValue("Scrap", -10));
        Assert.Equal(0, ship.GetValue("Scrap"));
        Assert.True(ship.TryModifyValue("Debt", -5, true));
        Assert.Equal(-5, ship.GetValue("Debt"));
        Assert.Equal(0, ship.GetValue("Unknown"));
    }

    [Fact]
    public void AddItemBanksCurrencyOnlyWhenAskedAndSlotsEverythingElse()
    {
        GameScene scene = GameTests.Start();
        Inventory ship = scene.Ship.Inventory;
        Inventory pockets = scene.Player.Inventory;

        // The ship banks currency only when asked, and a non-currency Part goes into a slot and
        // banks nothing. The pockets put currency into a slot too, counting 10 as 15.
        Assert.False(ship.AddItem(new ItemData { name = "Scrap", isCurrency = true, value = 10 }));
        Assert.True(ship.AddItem(new ItemData { name = "Scrap", isCurrency = true, value = 10 }, true));
        Assert.Equal(10, ship.GetValue("Scrap"));
        Assert.True(ship.AddItem(new ItemData { name = "Part", value = 4 }, true));
        Assert.Equal(0, ship.GetValue("Part"));
        Assert.Equal(1, ship.FilledSlots);
        Assert.True(pockets.AddItem(new ItemData { name = "Scrap", isCurrency = true, value = 10 }));
        Assert.Equal(0, pockets.GetValue("Scrap"));
        Assert.Equal(15, pockets.GetTotalValueOfItems("Scrap"));
    }

    [Fact]
    public void RemoveItemTakesOutThatItemAndTotalsCountOnlyCurrencyOfThatName()
    {
        Inventory pockets = GameTests.Start().Player.Inventory;
        ItemData part = new ItemData { name = "Scrap", value = 5 };
        pockets.AddItem(part);
        pockets.AddItem(new ItemData { name = "Scrap", isCurrency = true, value = 10 });
        pockets.AddItem(new ItemData { name = "Ore", isCurrency = true, value = 20 });

        // part is not currency, and Ore has another name, so only the currency Scrap 10 counts, as
        // 15. RemoveItem returns the same instance once and null after that.
        Assert.Equal(15, pockets.GetTotalValueOfItems("Scrap"));
        Assert.Same(part, pockets.RemoveItem(part));
        Assert.Null(pockets.RemoveItem(part));
        Assert.Equal(2, pockets.FilledSlots);
    }
}
