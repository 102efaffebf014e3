/*
 * Checks the shop: the market view moves the player camera onto the market and hides the player;
 * buying spends money, spawns the item and refuses a purchase that costs more than the balance;
 * the balance also survives a restart with the same data folder.
 */
using UnityEngine;
using Xunit;

public class MarketTests
{
    static Market Shop => Play.Get<Market>("Market");

    [Fact]
    public void ShopViewBuysOnAPadAndCloses()
    {
        Play.Join();
        var cam = Play.Cam;
        Play.Aim("Market");
        Play.Run("key E", "wait 20");
        // The camera is reparented to the market and placed at its fixed local offset, while the
        // player object is hidden until the shop closes.
        Assert.Equal(Play.Find("Market").transform, cam.parent);
        Assert.Equal(new Vector3(1.783f, 0, 0), cam.localPosition);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(Play.Find(Play.Player).activeSelf);
        Assert.True(Play.Find("MarketCanvas").activeSelf);
        Assert.True(Play.Get<UnityEngine.UI.GraphicRaycaster>("MarketCanvas").enabled);

        Play.Run("click Market Buy Box", "wait 30");
        // A box costs 25, so the starting 350 becomes 325, and the text label follows the value.
        Assert.Equal(325, Shop.money);
        Assert.Equal("325", Shop.moneyText.text);
        var bought = Play.Find("Box(Clone)").transform.position;
        Assert.Equal(-8, bought.x, 2);
        Assert.Equal(0.3f, bought.y, 2);

        Play.Run("click Market CloseMarket", "wait 20");
        Assert.True(Play.Find(Play.Player).activeSelf);
        Assert.Equal(Play.Find(Play.Player + "/CamRoot/CamParent").transform, cam.parent);
        Assert.Equal(Vector3.zero, cam.localPosition);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Play.Find("MarketCanvas").activeSelf);
        Assert.True(Play.Get<FirstPersonController>(Play.Player).enabled);
    }

    [Fact]
    public void BuyingNeedsThePriceAndTheBalanceIsKept()
    {
        var data = Play.NewData();
        Play.Start(data);
        // From 50, two boxes bring the balance to 0 and the third purchase is refused.
        Play.Run("set Market money 50", "click Market Buy Box", "click Market Buy Box", "click Market Buy Box");
        Assert.Equal(0, Shop.money);
        Assert.Equal(2, Play.Count("Box(Clone)"));
        // A balance of 24 is below the price, so nothing is bought and the money stays at 24.
        Play.Run("set Market money 24", "click Market Buy Box");
        Assert.Equal(24, Shop.money);
        Assert.Equal(2, Play.Count("Box(Clone)"));
        // Restarting with the same data folder shows the balance of 0, which was saved at the last
        // purchase.
        Play.Start(data);
        Assert.Equal(0, Shop.money);
        Assert.Equal("0", Shop.moneyText.text);
    }
}
