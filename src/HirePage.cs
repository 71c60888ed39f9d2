using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// The tavern. cards[0..3] are the hire tiers of grade 1 to 4 (the guide points at "cards/1" to
/// "cards/4"). A click on cards 1 to 3 hires one hero of that grade (Comands.hire with the grade)
/// and shows it with the high-grade card reveal; card 4 draws a recruitment and opens its page (DhirePage) on the
/// reply.
/// buttons: 0 back.
/// </summary>
public class HirePage : BaseUI
{
	// Object name of the recruitment page; Tags names no constant for it, DhireResultAnimation
	// checks this name.
	private const string dHirePageTag = "dHirePage";

	public Transform[] cards = new Transform[4];
	public NewGuide.VoidDel mNewGuide;

	private UserHero hireResult = null;
	public UserHero HireResult
	{
		get
		{
			return hireResult;
		}
	}

	protected override void OnEnable()
	{
		mNewGuide = new NewGuide.VoidDel(NewGuideMain.Instance.gameObject.GetComponent<HireGuide>().HirePage);
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnReturnAction;
		for (int i = 0; i < cards.Length; i++)
		{
			UIEventListener.Get(cards[i].gameObject).onClick = OnCardAction;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		hireResult = null;
	}

	public override void Initialize()
	{
		base.Initialize();
		UpdateCards();
	}

	/// <summary>
	/// Each card shows its price (silver when the tier has one, else gold; red when the player
	/// cannot pay), its luck value, and a lock while the tier is not active. The last card shows
	/// the free recruitments left instead of a price when there are any.
	/// </summary>
	private void UpdateCards()
	{
		for (int i = 0; i < cards.Length; i++)
		{
			int grade = i + 1;
			Transform card = cards[i];
			Hire hire = (Hire)GlobalData.HireList[grade.ToString()];
			UserHire uh = Helper.GetUserHireByGrade(grade);
			if (hire == null)
			{
				continue;
			}

			UILabel cost = card.Find("cost").GetComponent<UILabel>();
			bool enough;
			if (hire.cost_silver > 0)
			{
				cost.text = hire.cost_silver.ToString();
				enough = GlobalData.userInfo.silver_count >= hire.cost_silver;
			}
			else
			{
				cost.text = hire.cost_gold.ToString();
				enough = GlobalData.userInfo.gold_count >= hire.cost_gold;
			}
			cost.color = enough ? Color.white : Color.red;

			Transform free = card.Find("free");
			if (free != null)
			{
				int freeTime = grade == 4 ? Helper.GetFreeDhire() : 0;
				free.gameObject.SetActive(freeTime > 0);
				cost.gameObject.SetActive(freeTime <= 0);
				if (freeTime > 0)
				{
					free.Find("label").GetComponent<UILabel>().text = freeTime.ToString();
				}
			}

			Transform luck = card.Find("luck");
			if (luck != null && uh != null)
			{
				luck.GetComponent<UILabel>().text = uh.luck_value + "/" + UserHire.maxLuckyValue;
			}

			// Grade 1 is always open.
			Transform lockTrans = card.Find("lock");
			if (lockTrans != null)
			{
				lockTrans.gameObject.SetActive(grade > 1 && (uh == null || uh.is_active == 0));
			}
		}
	}

	private void OnCardAction(GameObject sender)
	{
		int grade = System.Array.IndexOf(cards, sender.transform) + 1;
		if (grade <= 0)
		{
			// The guide's highlight is a copy of the card that keeps its name.
			grade = int.Parse(sender.name);
		}
		if (grade == 4)
		{
			// The recruitment's draw goes from here; the recruitment page opens on its reply (DhirePage.dt) and
			// spins the reel. The hire guide's last card step goes on from that draw.
			ISFSObject draw = SFSObject.NewInstance();
			draw.PutBool("isfree", Helper.GetFreeDhire() > 0);
			draw.PutBool("iscontinue", false);
			draw.PutBool("isfirsthire", false);
			NetworkManager.Instance.SendRequest(draw, Comands.dHire, true, OpenDhirePage);
			return;
		}
		CanNotClick(true);
		ISFSObject dt = SFSObject.NewInstance();
		dt.PutInt("grade", grade);
		NetworkManager.Instance.SendRequest(dt, Comands.hire, true, HandleHire);
	}

	// The reply is handed on once: a later Initialize of the page (back from a page above it) draws nothing.
	private void OpenDhirePage(ISFSObject dt)
	{
		DhirePage page = (DhirePage)BaseUI.OpenPage(dHirePageTag, true);
		page.dt = dt;
		page.Initialize();
		page.dt = null;
	}

	/// <summary>
	/// Errors 3 and 4 are the same tips as the recruitment page's (not enough to pay). On success
	/// the hero joins the list, the user info and hire tiers are taken from the reply (local wheat
	/// and shiqi kept, as DhirePage does) and the hero is revealed.
	/// </summary>
	private void HandleHire(ISFSObject dt)
	{
		CanNotClick(false);
		int error = dt.GetInt("sync_error");
		if (error == 3)
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_27", null, null, null, 1, null);
			return;
		}
		if (error == 4)
		{
			SmallUI.Instance.PopUpTipBox("Tip_box_title_2", "Tip_box_message_28", null, null, null, 1, null);
			return;
		}
		if (error != 0 || !dt.ContainsKey("result_hero"))
		{
			return;
		}

		hireResult = new UserHero(dt.GetSFSObject("result_hero"));
		GlobalData.UserHeroList.Add(hireResult);
		if (dt.ContainsKey("userinfo"))
		{
			int wheatCount = GlobalData.userInfo.wheat_count;
			int shiqiCount = GlobalData.userInfo.shiqi_count;
			GlobalData.userInfo = new UserInfo(dt.GetSFSObject("userinfo"));
			GlobalData.userInfo.wheat_count = wheatCount;
			GlobalData.userInfo.shiqi_count = shiqiCount;
		}
		Helper.UpdateList<UserHire>(dt, "userhire", GlobalData.userHireList);
		if (UIManager.Instance.userinfoUI.gameObject.activeInHierarchy)
		{
			UIManager.Instance.userinfoUI.Initialize();
		}
		UpdateCards();
		PopUpHireResultPage();

		if (mNewGuide != null)
		{
			mNewGuide();
		}
	}

	private void PopUpHireResultPage()
	{
		GameObject effect = UIManager.Instance.highGradeCardEffect;
		effect.SetActive(true);
		Transform parent = effect.transform;
		UIEventListener.Get(parent.Find("Background").gameObject).onClick = OnCloseResultAction;

		Transform cardTrans = parent.Find("Card");
		DhireResultAnimation result = cardTrans.GetComponent<DhireResultAnimation>();
		result.hireUI = this;
		cardTrans.GetComponent<Animator>().enabled = true;

		CsvData csv = hireResult.hero;
		UITexture portrait = parent.Find("Card/portrait").GetComponent<UITexture>();
		BaseUI.UpdateCard(csv.card, portrait, new Vector3(320f, 320f, 1f));
		parent.Find("Info").Find("name/Label_1").GetComponent<UILabel>().text = csv.name;
		UISprite fiveElement = parent.Find("Card/Sprite").GetComponent<UISprite>();
		SetHeroFiveElementIcon(csv, fiveElement, 2);
		UITexture frame = parent.Find("Card/frame").GetComponent<UITexture>();
		frame.mainTexture = UIManager.Instance.cardFrames[csv.grade - 1];
	}

	private void OnCloseResultAction(GameObject sender)
	{
		UIManager.Instance.highGradeCardEffect.SetActive(false);
	}

	private void OnReturnAction(GameObject sender)
	{
		UIManager.Instance.highGradeCardEffect.SetActive(false);
		MainPageUI mainPage = (MainPageUI)BaseUI.OpenFunctionPage(Tags.mainPage);
		mainPage.Initialize(true);
	}
}
