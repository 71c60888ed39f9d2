using Xunit;

// The start: login scene -> server list -> tables -> log in -> main scene -> load -> main page.
public class StartTests
{
	[Fact]
	public void SamplePlayerReachesMainPageWithUserInfoBar()
	{
		using (GameRun run = new GameRun().LogIn())
		{
			Assert.Equal(Tags.mainPage, BaseUI.GetLastPageTag());
			Assert.Equal("Tester", GlobalData.userInfo.user_name);
			string bar = "Main Camera/UI Root/Panel_UI/UserInfoUI/";
			Assert.Equal("Tester", GameRun.Text(bar + "name/Label"));
			Assert.Equal(GlobalData.userInfo.level.ToString(), GameRun.Text(bar + "lv_lbl"));
			Assert.NotEmpty(GlobalData.UserHeroList);
			Assert.True(GlobalData.csvTable.Count > 0);
		}
	}
}
