using System.Linq;
using UnityEngine;
using Xunit;

// Issue 20: events, missions, gifts, shop, VIP and recharge, run from the main page by clicks.
public class Issue20EventShopTests
{
	const string Root = "Main Camera/UI Root/";

	static GameRun Start()
	{
		return new GameRun().LogIn();
	}

	static void Reply(GameRun run, string cmd, string json)
	{
		run.Host.Server.Replies[cmd] = GameServer.Server.FromJson(json);
	}

	static bool Sent(GameRun run, string cmd)
	{
		return run.Host.Server.Requests.Any(r => r.Command == cmd);
	}

	static void ClickMain(GameRun run, int button)
	{
		UICamera.Click(GameObject.Find(Root + Tags.mainPage).GetComponent<MainPageUI>().buttons[button]);
		Engine.Step(5);
	}

	static string Toast()
	{
		UIToast toast = Object.FindObjectOfType<UIToast>();
		return toast == null ? null : toast.msgLabel.text;
	}

	[Fact]
	public void ShopShowsOffersTabsAndBuysThroughTheQuantityBoxUnlessGoldIsShort()
	{
		using (GameRun run = Start())
		{
			Reply(run, "preferential_item", "{\"sync_error\":0,\"gold_count\":300,\"silver_count\":12000,\"new_time\":0,\"preferitem\":[{\"id\":3,\"end_time\":\"2026/12/20\",\"discount_9\":10,\"discount_8\":20,\"discount_7\":30,\"discount\":9,\"num\":15}]}");
			ClickMain(run, 12);
			Assert.Equal(Tags.shop, BaseUI.GetLastPageTag());
			ShopScene shop = GameObject.Find(Root + Tags.shop).GetComponent<ShopScene>();
			Assert.Equal("Refining Stone", GameRun.Text(Root + "shop/uigrid0/0/item_1/name"));
			Assert.Equal("2026-12-20", GameRun.Text(Root + "shop/uigrid0/0/time"));
			Assert.Equal(0.385f, shop.uigrid[0].transform.Find("0/discount/ProgressBar").GetComponent<UISlider>().value, 3);

			// Consumables tab: the table's items for sale of those kinds, in ui_order.
			Assert.True(run.Host.Click(Root + "shop/2"));
			Engine.Step(3);
			Assert.True(shop.TabGame[2].activeSelf);
			Assert.False(shop.TabGame[0].activeSelf);
			Assert.Equal("Wheat Bag", GameRun.Text(Root + "shop/uigrid2/0/item_1/name"));
			Assert.Equal("Skill Book", GameRun.Text(Root + "shop/uigrid2/1/item_1/name"));
			Assert.EndsWith("0/5", GameRun.Text(Root + "shop/uigrid2/0/buy_time"));

			// Buy two wheat bags (10 gold each) through the quantity box.
			Reply(run, "buyitem", "{\"sync_error\":0}");
			int bagged = Helper.GetUserBagByItemId(1).num;
			Assert.True(run.Host.Click(Root + "shop/uigrid2/0/Button"));
			Engine.Step(2);
			Assert.Equal(Tags.buyInput, BaseUI.GetLastPageTag());
			BuyInputScene box = GameObject.Find(Root + Tags.buyInput).GetComponent<BuyInputScene>();
			UICamera.Click(box.buttons[2]);
			Assert.Equal("20", box.labels[2].text);
			UICamera.Click(box.buttons[3]);
			Engine.Step(5);
			Assert.Equal(2, run.Host.Server.Requests.Last(r => r.Command == "buyitem").Params.GetInt("num"));
			Assert.Equal(Tags.shop, BaseUI.GetLastPageTag());
			Assert.Equal(280, GlobalData.userInfo.gold_count);
			Assert.Equal("280", shop.gold.text);
			Assert.Equal(bagged + 2, Helper.GetUserBagByItemId(1).num);
			Assert.EndsWith("2/5", GameRun.Text(Root + "shop/uigrid2/0/buy_time"));

			// Not enough gold: the box refuses with its tip and sends nothing.
			GlobalData.userInfo.gold_count = 5;
			int sent = run.Host.Server.Requests.Count;
			Assert.True(run.Host.Click(Root + "shop/uigrid2/0/Button"));
			UICamera.Click(box.buttons[3]);
			Engine.Step(2);
			Assert.Equal(Helper.GetLocalizationValue("Tip_box_message_28"), Toast());
			Assert.Equal(sent, run.Host.Server.Requests.Count);
			Assert.Equal(Tags.buyInput, BaseUI.GetLastPageTag());
		}
	}
}
