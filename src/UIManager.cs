using UnityEngine;

/// <summary>
/// The main scene's shared UI: the user-info bar, the PvP bar, the bottom function bar, the
/// level-up page, the card frames by grade (cardFrames[grade - 1]) and the high-grade card effect.
/// </summary>
public class UIManager : MonoBehaviour
{
	public static UIManager Instance { get; private set; }

	public UserInfoUI userinfoUI;
	public PvpUinfoFunctionsUI PvpFunctionsUI;
	public BottomFunctionsUI functionsUI;
	public LevelUpPage levelUpPage;
	public Texture[] cardFrames;
	public GameObject highGradeCardEffect;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
