// Buying in the store against the server stand-in and the device stand-in: a coin song from the
// music panel (StoreMusic: local funds check, C2G_PurchaseMusic, the server's price or refusal),
// a coin pack with money (StoreButton: C2G_RequestChinaMobileCpparam, then the phone's billing,
// which answers unpaid) and a coin pack for cash (StoreButton's exchange popup, C2G_BuyCashToCoin).
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : EngineTest
{
	/// Opens the music panel on the coin songs as the store's coin-song tab does, taps the coin
	/// song's tile and confirms in the purchase popup.
	static void BuyCoinSong(StoreScene scene)
	{
		scene.music.Init(null);
		scene.music.ScreenInOut(true, false, GlobalEnum.SubMenus.STOREMUSIC_Point);
		SingleAlbum tile = null;
		Assert.True(StoreScene.RunUntil(() => (tile = Object.FindObjectsOfType(typeof(SingleAlbum)).Cast<SingleAlbum>()
			.FirstOrDefault(t => t.transform.parent != null && t.m_TitleText.m_SettedText == "Coin Road")) != null), "no tile");
		StoreScene.Tap(tile.GetComponent<UIButton>());
		PopupPurchaseMusic confirm = null;
		Assert.True(StoreScene.RunUntil(() => (confirm = StoreScene.Popup<PopupPurchaseMusic>()) != null), "no purchase popup");
		Assert.Equal(StoreScene.CoinSongPrice.ToString(), confirm.m_txtPrice.m_SettedText);
		StoreScene.RunFrames(2);
		StoreScene.Tap(confirm.UIButtonObjects[1]);
	}

	static PopupPurchaseAlert RefusalAlert()
	{
		PopupPurchaseAlert alert = null;
		Assert.True(StoreScene.RunUntil(() => (alert = StoreScene.Popup<PopupPurchaseAlert>()) != null), "no alert");
		Assert.Equal(GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed), alert.m_txtAlert1.m_SettedText);
		return alert;
	}

	[Fact]
	public void CoinSongWithEnoughCoinsCostsTheServersPriceAndIsOwned()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(5, 0, 0);

		BuyCoinSong(scene);

		Assert.True(StoreScene.RunUntil(() => NetworkData.Instance.Coin == 5 - StoreScene.CoinSongPrice), "coin not lowered");
		Assert.True(StoreScene.Owns(StoreScene.CoinSong));
		PopupPurchaseAlert thanks = null;
		Assert.True(StoreScene.RunUntil(() => (thanks = StoreScene.Popup<PopupPurchaseAlert>()) != null), "no thank-you");
		Assert.Equal(GlobalData.GetString(StringDataEnum.StoreText.THANKYOU), thanks.m_txtAlert2.m_SettedText);
	}

	[Fact]
	public void CoinSongWithTooFewCoinsIsRefusedWithoutARequest()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(2, 0, 0);
		int replies = 0;
		NetworkHandler.delegateOnReceivedPacket<G2C_PurchaseMusicAck> onReply = packet => replies++;
		NetworkHandler.Instance.Add_G2C_Handler(onReply);
		try
		{
			BuyCoinSong(scene);
			RefusalAlert();
			StoreScene.RunFrames(60);
		}
		finally
		{
			NetworkHandler.Instance.Remove_G2C_Handler(onReply);
		}

		Assert.Equal(0, replies);
		Assert.Equal(2, NetworkData.Instance.Coin);
		Assert.False(StoreScene.Owns(StoreScene.CoinSong));
	}

	[Fact]
	public void ServersShortOfCoinRefusalLeavesTheBalance()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(5, 0, 0);
		// The server's coins went down meanwhile: the client still counts 5, the server refuses 90002.
		StoreScene.ServerCoin(1);

		BuyCoinSong(scene);
		RefusalAlert();

		Assert.Equal(5, NetworkData.Instance.Coin);
		Assert.False(StoreScene.Owns(StoreScene.CoinSong));
	}

	/// Fills the coin panel as the store does on opening and taps its coin pack button.
	static void TapCoinPack(StoreScene scene)
	{
		StoreCoin coin = scene.store.m_Coin;
		coin.Init();
		coin.UpdateCoinInfo();
		coin.ScreenInOut(true, false, GlobalEnum.SubMenus.STOREPOINTGEM_Point);
		StoreScene.RunFrames(2);
		StoreScene.Tap(scene.coinButton.GetComponent<UIButton>());
	}

	[Fact]
	public void MoneyPurchaseEndsUnpaidAndTheBalancesStay()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(5, 7, 0);
		int result = -1;
		SOLVETRA_IAP.IAPEvent onEvent = (eventIndex, productId) => result = eventIndex;
		SOLVETRA_IAP.OnIAPEvent += onEvent;
		try
		{
			TapCoinPack(scene);
			Assert.True(StoreScene.RunUntil(() => result >= 0), "billing did not answer");
		}
		finally
		{
			SOLVETRA_IAP.OnIAPEvent -= onEvent;
		}
		StoreScene.RunFrames(30);

		Assert.Equal((int)SOLVETRA_IAP.eInAppPurchaseEvent.eIAPTransactionFailed, result);
		Assert.Equal(5, NetworkData.Instance.Coin);
		Assert.Equal(7, NetworkData.Instance.GEM);
		Assert.Equal(0, NetworkData.Instance.Cash);
	}

	static PopupPurchaseCoin CashExchange(StoreScene scene)
	{
		TapCoinPack(scene);
		PopupPurchaseCoin exchange = null;
		Assert.True(StoreScene.RunUntil(() => (exchange = StoreScene.Popup<PopupPurchaseCoin>()) != null), "no exchange popup");
		Assert.Equal(StoreScene.PackCoins.ToString(), exchange.m_PurchaseValueText.m_SettedText);
		StoreScene.RunFrames(2);
		StoreScene.Tap(exchange.UIButtonObjects[1]);
		return exchange;
	}

	[Fact]
	public void CashExchangeWithEnoughCashRaisesCoin()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(2, 0, 20);

		CashExchange(scene);

		Assert.True(StoreScene.RunUntil(() => NetworkData.Instance.Coin == 2 + StoreScene.PackCoins), "coin not raised");
		Assert.Equal(20 - StoreScene.PackCash, NetworkData.Instance.Cash);
	}

	[Fact]
	public void CashExchangeWithTooLittleCashIsRefusedBeforeSending()
	{
		StoreScene scene = StoreScene.Open();
		StoreScene.Balances(2, 0, StoreScene.PackCash - 1);

		CashExchange(scene);
		StoreScene.RunFrames(60);

		// One alert, the popup's own: a request would have brought the server's refusal alert too.
		PopupAlert[] alerts = Object.FindObjectsOfType(typeof(PopupAlert)).Cast<PopupAlert>().Where(a => a.transform.parent != null).ToArray();
		Assert.Single(alerts);
		Assert.Equal(GlobalData.GetString(StringDataEnum.ShopText.SHOP_COINFailed), alerts[0].m_Text1.m_SettedText);
		Assert.Equal(2, NetworkData.Instance.Coin);
		Assert.Equal(StoreScene.PackCash - 1, NetworkData.Instance.Cash);
	}

	[Fact]
	public void RechargeTimerCreditsACoinForEachPeriodWhileShown()
	{
		// One coin a second up to 10; 3 coins at the last recharge, half a period ago.
		NetworkData data = NetworkData.Instance;
		data.recharge_time = 1;
		data.recharge_max_coin = 10;
		data.TimeDifference = System.TimeSpan.Zero;
		data.CoinRechargeAt = System.DateTime.Now.AddSeconds(-0.5);
		data.CoinRechargeAtNumCoin = 3;
		data.Coin = 3;
		var timer = StoreScene.Add<CoinRechargeTimer>("CoinRechargeTimer");
		timer.mCoinPrgBack = StoreScene.Add<PackedSprite>("back", timer);
		timer.mCoinPrgGage = StoreScene.Add<PackedSprite>("gauge", timer);
		timer.mMaxCoinText = StoreScene.Text("max", timer);
		int updates = 0;

		timer.Active(() => updates++);
		timer.Tick();
		Assert.Equal(3, data.Coin);
		System.Threading.Thread.Sleep(700);
		timer.Tick();

		Assert.Equal(4, data.Coin);
		Assert.Equal(2, updates);
	}
}
