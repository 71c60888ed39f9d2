/*
 * Walks a logged-in game through the recharge path with SDK mode on and payorder answered with an
 * order id. An unpaid SDK answer must show the localized failure toast, log a pay call and leave
 * both the stored and the displayed gold unchanged.
 */
using UnityEngine;
using Xunit;

// Recharge through the SDK route (PayScene -> payorder -> XMGameProxy.Pay -> the SDK's answer -> PayCallbackImpl).
public class PaymentTests
{
	[Fact]
	public void SdkPaymentAnsweredUnpaidShowsTheFailToastAndCreditsNothing()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			// SdkStandIn's call log is static, so it is cleared first; otherwise the pay-call
			// check below could match calls from an earlier run.
			SdkStandIn.Reset();
			SystemConfig.IsSdk = true;
			run.Host.Server.Replies["payorder"] = GameServer.Server.FromJson("{\"sync_error\":0,\"order_id\":\"o1\"}");
			int gold = GlobalData.userInfo.gold_count;
			Assert.True(run.Host.Click("Main Camera/UI Root/Panel_UI/UserInfoUI/Button_plus"));
			Engine.Step();
			Assert.Equal(Tags.pay, BaseUI.GetLastPageTag());
			Assert.True(run.Host.Click("Main Camera/UI Root/Panel_contents/Pay/Centre/boxs/content/uigrid/0/Button_top-up"));
			Assert.True(run.Host.RunUntil(() => Object.FindObjectOfType<UIToast>() != null, 30));
			Assert.Equal(Helper.GetLocalizationValue("pay_scene_2"), Object.FindObjectOfType<UIToast>().msgLabel.text);
			Assert.Contains(SdkStandIn.Calls, c => c.Api.EndsWith(".pay"));
			Assert.Equal(gold, GlobalData.userInfo.gold_count);
			Assert.Equal(gold.ToString(), GameRun.Text("Main Camera/UI Root/Panel_UI/UserInfoUI/gold/Label"));
		}
	}
}
