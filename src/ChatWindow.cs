using UnityEngine;

/// <summary>
/// Chat window over the main page. Tab 0 is the world channel (ChatMain), 1 the guild channel
/// (ChatFactionMain), 2 the guild system lines (SystemFactionMain, read only). mPages[i] holds the
/// rows of channel i. buttons: 0 close, 1 send, 2-4 the tabs.
/// </summary>
public class ChatWindow : BaseUI
{
	public UIInput mInput;
	public GameObject[] mPages = new GameObject[3];
	// Another player's profile, opened from a speaker's name.
	public LookPlayerInfo mLookPlayerInfo;
	private int curTab;

	protected override void OnEnable()
	{
		base.OnEnable();
		UIEventListener.Get(buttons[0]).onClick += OnCloseAction;
		UIEventListener.Get(buttons[1]).onClick += OnSendAction;
		UIEventListener.Get(buttons[2]).onClick += OnTabAction;
		UIEventListener.Get(buttons[3]).onClick += OnTabAction;
		UIEventListener.Get(buttons[4]).onClick += OnTabAction;

		// The channels live outside this page; they draw into its pages from now on.
		if (ChatMain.Instance != null)
		{
			ChatMain.Instance.ShowIn(mPages[0].transform);
			ChatMain.Instance.Initialize();
		}
		if (ChatFactionMain.Instance != null)
		{
			ChatFactionMain.Instance.ShowIn(mPages[1].transform);
			ChatFactionMain.Instance.Initialize();
		}
		if (SystemFactionMain.Instance != null)
		{
			SystemFactionMain.Instance.ShowIn(mPages[2].transform);
			SystemFactionMain.Instance.Initialize();
		}
		// The guild page's chat opens on the guild channel.
		ShowTab(gameObject.tag == Tags.factionchat ? 1 : 0);
	}

	public void LookPlayer(int id)
	{
		mLookPlayerInfo.gameObject.SetActive(true);
		mLookPlayerInfo.Initialize(id);
	}

	private void ShowTab(int tab)
	{
		curTab = tab;
		for (int i = 0; i < mPages.Length; i++)
		{
			mPages[i].SetActive(i == tab);
		}
		// The system lines cannot be answered.
		buttons[1].SetActive(tab != 2);
		mInput.gameObject.SetActive(tab != 2);
	}

	private void OnTabAction(GameObject sender)
	{
		int tab = 0;
		if (sender == buttons[3])
		{
			tab = 1;
		}
		else if (sender == buttons[4])
		{
			tab = 2;
		}
		ShowTab(tab);
	}

	private void OnSendAction(GameObject sender)
	{
		string text = mInput.value;
		if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
		{
			return;
		}
		// Banned words are masked before the message leaves.
		text = Shield_Key.ReplaceStr(text);
		ChatData channel = null;
		if (curTab == 0)
		{
			channel = ChatMain.Instance;
		}
		else if (curTab == 1)
		{
			channel = ChatFactionMain.Instance;
		}
		if (channel != null)
		{
			channel.SendMsg(text);
			mInput.value = string.Empty;
		}
	}

	private void OnCloseAction(GameObject sender)
	{
		// The guild page's chat is on the page stack and leaves it; the main page's is only hidden.
		if (GetLastPageTag() == gameObject.tag)
		{
			CloseCurrentPage(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
