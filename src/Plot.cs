using System.Collections;
using UnityEngine;

/// <summary>
/// The intro story played once the character is created: each of mPages is shown in turn for
/// mShowTime seconds (a click on the page moves on at once), then the main scene loads.
/// CreateCharacter enables this component and calls Play.
/// </summary>
public class Plot : BaseMono
{
	public GameObject[] mPages = new GameObject[0];
	public float mShowTime = 3f;

	private bool skip;

	public void Play()
	{
		gameObject.SetActive(true);
		for (int i = 0; i < mPages.Length; i++)
		{
			mPages[i].SetActive(false);
			UIEventListener.Get(mPages[i]).onClick = OnNextAction;
		}
		StartCoroutine(PlayPages());
	}

	private IEnumerator PlayPages()
	{
		for (int i = 0; i < mPages.Length; i++)
		{
			mPages[i].SetActive(true);
			skip = false;
			float timer = 0f;
			while (!skip && timer < mShowTime)
			{
				timer += Time.deltaTime;
				yield return null;
			}
			mPages[i].SetActive(false);
		}
		LoadSceneAsync(LoginRegisterController.MAIN_SCENE);
	}

	private void OnNextAction(GameObject sender)
	{
		skip = true;
	}
}
