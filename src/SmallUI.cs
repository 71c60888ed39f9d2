using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// The small shared UI of a scene: the tip box the player answers, the activity indicator shown
/// while a request waits, and the blocker that stops clicks (cannotClick).
/// Children: "TipBox" with "title", "message", "sure" (and "sure/Label"), "cancel" (and
/// "cancel/Label"), "close", "icon" and "num"; "Activity".
/// </summary>
public class SmallUI : MonoBehaviour
{
	public delegate void OnSure(ISFSObject dt);
	public delegate void VoidDelegate(object obj);

	public static SmallUI Instance { get; private set; }

	public GameObject cannotClick;

	// The current tip box and its parts.
	private GameObject tipBox;
	private UILabel titleLabel;
	private UILabel messageLabel;
	private UILabel sureLabel;
	private UILabel cancelLabel;
	private UILabel numLabel;
	private UISprite iconSprite;
	private GameObject sureButton;
	private GameObject cancelButton;
	private GameObject closeButton;
	private GameObject activity;

	private string defaultSureText;
	private string defaultCancelText;

	// The answers of the box that shows, each bound to the data or payload it was given.
	private System.Action sureAnswer;
	private System.Action cancelAnswer;
	private System.Action closeAnswer;

	void Awake()
	{
		Instance = this;

		Transform box = transform.Find("TipBox");
		tipBox = box.gameObject;
		titleLabel = box.Find("title").GetComponent<UILabel>();
		messageLabel = box.Find("message").GetComponent<UILabel>();
		sureButton = box.Find("sure").gameObject;
		cancelButton = box.Find("cancel").gameObject;
		closeButton = box.Find("close").gameObject;
		sureLabel = sureButton.transform.Find("Label").GetComponent<UILabel>();
		cancelLabel = cancelButton.transform.Find("Label").GetComponent<UILabel>();
		iconSprite = box.Find("icon").GetComponent<UISprite>();
		numLabel = box.Find("num").GetComponent<UILabel>();
		activity = transform.Find("Activity").gameObject;

		// The button texts the scene gives are used when a caller names none.
		defaultSureText = sureLabel.text;
		defaultCancelText = cancelLabel.text;

		UIEventListener.Get(sureButton).onClick = OnSureAction;
		UIEventListener.Get(cancelButton).onClick = OnCancelAction;
		UIEventListener.Get(closeButton).onClick = OnCloseAction;

		tipBox.SetActive(false);
		activity.SetActive(false);
		if (cannotClick != null)
		{
			cannotClick.SetActive(false);
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void IsShowActivity(bool isShow)
	{
		activity.SetActive(isShow);
	}

	/// <summary>
	/// Tip box from a content object whose texts are already localized: title, message, and when
	/// given sure_btn_lbl, cancel_btn_lbl, icon (a sprite name) and num. The chosen button's
	/// delegate gets payload.
	/// Style 1: the sure button only; 2: a purchase, sure and cancel with the icon and num;
	/// 3 and 4: sure and cancel. The close button answers as cancel.
	/// </summary>
	public void PopUpTipBox(ISFSObject content, object payload = null, VoidDelegate sure = null, VoidDelegate cancel = null, int style = 1)
	{
		sureAnswer = sure == null ? null : (System.Action)delegate { sure(payload); };
		cancelAnswer = cancel == null ? null : (System.Action)delegate { cancel(payload); };
		closeAnswer = cancelAnswer;

		string title = GetText(content, "title");
		string message = GetText(content, "message");
		Show(title, message, GetText(content, "sure_btn_lbl"), GetText(content, "cancel_btn_lbl"),
			GetText(content, "icon"), GetText(content, "num"), style);
	}

	/// <summary>
	/// Tip box from a title and a message, each a localization key or text already localized.
	/// The chosen button's delegate gets data; the close button calls close, or cancel when no
	/// close is given. Styles as above.
	/// </summary>
	public void PopUpTipBox(string titleKey, string keyOrText, ISFSObject data = null, OnSure sure = null, OnSure cancel = null, int style = 1, OnSure close = null)
	{
		sureAnswer = sure == null ? null : (System.Action)delegate { sure(data); };
		cancelAnswer = cancel == null ? null : (System.Action)delegate { cancel(data); };
		closeAnswer = close == null ? cancelAnswer : delegate { close(data); };

		Show(Localize(titleKey), Localize(keyOrText), null, null, null, null, style);
	}

	private void Show(string title, string message, string sureText, string cancelText, string icon, string num, int style)
	{
		titleLabel.text = title ?? string.Empty;
		messageLabel.text = message ?? string.Empty;
		sureLabel.text = string.IsNullOrEmpty(sureText) ? defaultSureText : sureText;
		cancelLabel.text = string.IsNullOrEmpty(cancelText) ? defaultCancelText : cancelText;

		cancelButton.SetActive(style != 1);

		bool isBuy = style == 2;
		iconSprite.gameObject.SetActive(isBuy);
		numLabel.gameObject.SetActive(isBuy);
		if (isBuy)
		{
			iconSprite.spriteName = icon ?? string.Empty;
			numLabel.text = num ?? string.Empty;
		}

		tipBox.SetActive(true);
	}

	private void OnSureAction(GameObject sender)
	{
		Answer(sureAnswer);
	}

	private void OnCancelAction(GameObject sender)
	{
		Answer(cancelAnswer);
	}

	private void OnCloseAction(GameObject sender)
	{
		Answer(closeAnswer);
	}

	// The box is hidden and its answers dropped before the chosen one runs, so it may open the
	// next box.
	private void Answer(System.Action answer)
	{
		tipBox.SetActive(false);
		sureAnswer = null;
		cancelAnswer = null;
		closeAnswer = null;
		if (answer != null)
		{
			answer();
		}
	}

	private static string GetText(ISFSObject content, string key)
	{
		if (content == null || !content.ContainsKey(key))
		{
			return null;
		}
		return content.GetUtfString(key);
	}

	// A key is localized; text that is no key (already localized) is shown as it is.
	private static string Localize(string keyOrText)
	{
		if (string.IsNullOrEmpty(keyOrText))
		{
			return string.Empty;
		}
		string value = Helper.GetLocalizationValue(keyOrText);
		return string.IsNullOrEmpty(value) ? keyOrText : value;
	}
}
