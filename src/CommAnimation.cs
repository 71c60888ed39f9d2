/*
 * Battle presentation coroutines for heroes and the screen: camera shake, panel fades, bounce and
 * squash moves, floating HP numbers, and the clash animation at the start of a round. Most loops
 * take one step per physics tick through WaitForFixedUpdate, and timed pauses go through the
 * static WaitForSeconds wrapper. Much of the work goes to the shared ControlFight.mTileAni object,
 * which holds the skill player, the dps layer and the overlay textures. Nested steps are chained
 * with yield return StartCoroutine, so each one finishes before the next starts. Calls made with a
 * bare StartCoroutine keep running after their caller has moved on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommAnimation : MonoBehaviour {


	public  GameObject mCamera;
	public  GameObject mDps;

	public AttackAnimation mAttackAnimation;

	public static float mSpeed = 10.0f;
	/// <summary>
	/// Moves the camera to four corners of a square 5 units from its start, one fixed step each:
	/// lower-left, upper-left, lower-right, then upper-right. It then puts the camera back at the
	/// saved position, and z never changes.
	/// </summary>
	public IEnumerator VibrationScreen() {
		float move = 5.0f;
		Vector3 v = mCamera.transform.position;
		Quaternion r = mCamera.transform.rotation;
		mCamera.transform.localPosition = new Vector3(v.x-move, v.y-move, v.z);
		yield return WaitForFixedUpdate();
		mCamera.transform.localPosition = new Vector3(v.x-move, v.y+move, v.z);
		yield return WaitForFixedUpdate();
		mCamera.transform.localPosition = new Vector3(v.x+move, v.y-move, v.z);
		yield return WaitForFixedUpdate();
		mCamera.transform.localPosition = new Vector3(v.x+move, v.y+move, v.z);
		yield return WaitForFixedUpdate();
		mCamera.transform.position =  v;
	}



	/// <summary>
	/// HeroAttack installs this as mAttackAnimation.mHp. It calls ShowDps at once, without starting
	/// a coroutine, with 0.03 for both times.
	/// </summary>
	public void AnimationHp() {
		DpsShow(false, 0.03f, 0.03f);
	}
	/// <summary>
	/// 回合开始动画
	/// </summary>
	public IEnumerator HeroAttack(BoundUI d, BoundUI obj, HeroData A_data, HeroData D_data) {
		Debug.Log ("Start!!!!!!!!!!!!!!!!!!!!");
		// Both heroes are set to Stop in sequence, attacker d first, before any clip is chosen.
		yield return StartCoroutine (d.YieldSetAnimatorState(BoundUI.AniType.Stop));
		yield return StartCoroutine (obj.YieldSetAnimatorState(BoundUI.AniType.Stop));
		float time = 0.0f;
		mAttackAnimation.mAnimator.enabled = true;
		// The handler is bound only when none is set, so an existing handler is kept on later
		// rounds.
		if (mAttackAnimation.mHp == null) {
			mAttackAnimation.mHp = this.AnimationHp;
		}
		// The clip depends on whether each side's fc plus its hit dps is zero or less. Example: A
		// fc 10 with attack_hit_dps -12 gives -2, and D fc 10 with defend_hit_dps -5 gives 5, so
		// only the attacker is at zero and Type2 "Defend" plays. The both-sides test must come
		// first, or a double knockout would fall into Type1. The side left standing gets panel
		// depth 6 so it draws on top, and it is returned to Nor after its clip. If neither side
		// reaches zero, no clip plays.
		if (A_data.fc + ControlFight.mTileAni.mBattleDps.attack_hit_dps <= 0 && D_data.fc + ControlFight.mTileAni.mBattleDps.defend_hit_dps <= 0) {
			Debug.Log ("Type3");
			d.mPanel.depth = 5;
			obj.mPanel.depth = 5;
			mAttackAnimation.mAnimator.CrossFade ("Draw", 0.0f);
			time = 1.283f;
			yield return WaitForSeconds (time);
		} else if (D_data.fc + ControlFight.mTileAni.mBattleDps.defend_hit_dps <= 0) {
			Debug.Log ("Type1");
			d.mPanel.depth = 6;
			obj.mPanel.depth = 5;
			mAttackAnimation.mAnimator.CrossFade ("Attack", 0.0f);
			time = 2.463f;
			yield return WaitForSeconds (time);
			yield return StartCoroutine (d.YieldSetAnimatorState(BoundUI.AniType.Nor));
		} else if (A_data.fc + ControlFight.mTileAni.mBattleDps.attack_hit_dps <= 0) {
			Debug.Log ("Type2");
			d.mPanel.depth = 5;
			obj.mPanel.depth = 6;
			mAttackAnimation.mAnimator.CrossFade ("Defend", 0.0f);
			time = 2.783f;
			yield return WaitForSeconds (time);
			yield return StartCoroutine (obj.YieldSetAnimatorState(BoundUI.AniType.Nor));
		}
		// Every path waits one more second, then starts DpsHp through DpsShow(true).
		yield return WaitForSeconds (1.0f);
		Debug.Log ("End");
		DpsShow(true, 0.03f, 0.03f);
	}

	/// <summary>
	/// //死亡技能
	/// </summary>
	private IEnumerator DeathSkill(BoundUI obj) {
		yield return WaitForFixedUpdate ();
		// The mHei overlay is turned on, and the death marker for the hero's side is placed on the
		// hero. The marker is hidden again after the skill prefab finishes, but mHei stays active
		// here.
		ControlFight.mTileAni.mHei.gameObject.SetActive (true);
		if (obj.IsAttack) {
			ControlFight.mTileAni.mDeath_bai_A.gameObject.transform.localPosition = obj.gameObject.transform.localPosition;
			ControlFight.mTileAni.mDeath_bai_A.gameObject.SetActive(true);
		} else {
			ControlFight.mTileAni.mDeath_bai_D.gameObject.transform.localPosition = obj.gameObject.transform.localPosition;
			ControlFight.mTileAni.mDeath_bai_D.gameObject.SetActive(true);
		}
		yield return WaitForSeconds (1.0f);
		yield return StartCoroutine (ControlFight.mTileAni.mSkillAni.CommonAttack (
			null,null,
			"Battle/Skill/Prefabs/Skill_fenghuang",
			new Vector3(0,50,0),
			TileAnimation.Dpstype.skill2,
			Vector3.zero, 3.0f, 20 ,1, 0f));
		if (obj.IsAttack) {
			ControlFight.mTileAni.mDeath_bai_A.gameObject.SetActive(false);
		} else {
			ControlFight.mTileAni.mDeath_bai_D.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 壮烈赞美诗
	/// </summary> 
	private IEnumerator Zhuangji() {
		Vector3 v3 = new Vector3(0, 50, -8);
		// Both skill coroutines are started without being awaited, so they run side by side. This
		// coroutine ends after one fixed step while they continue.
		StartCoroutine(ControlFight.mTileAni.mSkillAni.Play(null, null, false, v3, "Battle/Skill/Prefabs/Skill_zhuangji", Vector3.zero, 5.0f));
		StartCoroutine(ControlFight.mTileAni.mSkillAni.PlaySkill(ControlFight.mTileAni.mDps, "Battle/Skill/Prefabs/Skill_pz3", false, 6f,15,35));
		yield return WaitForFixedUpdate();
	}

	/// <summary>
	/// With false, ShowDps runs at once. With true, the DpsHp coroutine is started and the method
	/// returns without waiting for it.
	/// </summary>
	public void DpsShow(bool Isbool, float attacktime = 0, float defendtime = 0, bool IsAttackbool = true, bool IsDefendbool = true) {
		if (!Isbool) {
			ControlFight.mTileAni.ShowDps(TileAnimation.Dpstype.dps, true, attacktime, defendtime, IsAttackbool, IsDefendbool);
		} else {
			StartCoroutine(ControlFight.mTileAni.DpsHp(TileAnimation.Dpstype.dps, true, false, attacktime, defendtime, IsAttackbool, IsDefendbool, false));
		}
	}
	public IEnumerator SplashScreen() {
		// Each overlay fades from 0.47 up by 0.05 per step until it passes 0.785, which takes
		// about six steps (0.52 to 0.77). It is then hidden because ISbool defaults to false. mBai
		// runs fully before mHei starts.
		yield return StartCoroutine(HerodDistinct(ControlFight.mTileAni.mBai, 0.47f, 0.785f));
		yield return StartCoroutine(HerodDistinct(ControlFight.mTileAni.mHei, 0.47f, 0.785f));
	}


	public IEnumerator Appearance(BoundUI d) {
		Debug.Log ("Typessssssssssssssssss");
		yield return StartCoroutine (d.YieldSetAnimatorState(BoundUI.AniType.Rotate));
	}


	/// <summary>
	/// Lowers SjBg's alpha by 0.05 per fixed step from _Alpha. Once it drops below zero, the sprite
	/// is hidden and its alpha is reset to _Alpha, so the next time it shows it starts at that
	/// level. From 1.0 this takes about 20 steps.
	/// </summary>
	public IEnumerator HeroSj(BoundUI hero, float _Alpha) {
		UISprite obj = hero.SjBg;
		obj.gameObject.SetActive (true);
		obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, _Alpha);
		float moveL = _Alpha;
		float Alpha = -0.05f;
		while (true) {
			moveL += Alpha;
			if (moveL < 0) {
				obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, _Alpha);
				obj.gameObject.SetActive(false);
				break;
			}
			obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, moveL);
			yield return WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Fades the hero out, hides it, and plays the death prefab for its side, waiting 2.5 s for an
	/// attacker and 0.8 s for a defender. After a further 2 s it hands the hero to SetRound.
	/// </summary>
	public IEnumerator HeroDisappear(BoundUI obj, float start = 1) {
		yield return StartCoroutine(HeroDisappear(obj, false, start));
		obj.gameObject.SetActive (false);
		if (obj.IsAttack) {
			yield return StartCoroutine (ControlFight.mTileAni.mSkillAni.Play (obj.gameObject, null, false, Vector3.zero, "Battle/Skill/Prefabs/Skill_asiwang", Vector3.zero, 2.5f));
		} else {
			yield return StartCoroutine (ControlFight.mTileAni.mSkillAni.Play (obj.gameObject, null, false, Vector3.zero, "Battle/Skill/Prefabs/Skill_dsiwang", Vector3.zero, 0.8f));
		}
		yield return WaitForSeconds (2.0f);
		ControlFight.mControlFight.SetRound (obj);
	}

	public IEnumerator HeroAppear(BoundUI obj, float start = 0) {
		yield return StartCoroutine(HeroDisappear(obj, true, start));
	}

	/// <summary>
	/// start only sets the alpha shown before the first step. The ramp itself always begins at 1
	/// when fading out and 0 when fading in, and moves 0.05 per step. The end is snapped exactly:
	/// alpha 1 when fading in, or hidden with alpha 0 when fading out.
	/// </summary>
	public IEnumerator HeroDisappear(BoundUI obj, bool isbool, float start) {
		SetHeroColor (obj, start);
		obj.gameObject.SetActive (true);
		float moveL = 1.0f;
		float Alpha = -0.05f;
		if (isbool) {
			moveL = 0.0f;
			Alpha = 0.05f;
		}
		while (true) {
			moveL += Alpha;
			if (moveL < 0 || moveL > 1) {
				if (isbool) {
					SetHeroColor (obj, 1.0f);
				} else {
					obj.gameObject.SetActive (false);
					SetHeroColor (obj, 0.0f);
				}
				break;
			}
			SetHeroColor (obj, moveL);
			yield return WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Writes the panel's alpha rather than a single widget's colour, so every widget under the
	/// hero's panel fades together.
	/// </summary>
	public void SetHeroColor(BoundUI obj, float value) {
		obj.mPanel.alpha = value;
	}

	/// <summary>
	/// Rises 15 units per step for five steps, growing by 2.5% of the starting scale each step. On
	/// steps 3 and 4 it tilts 3 degrees per step, clockwise for a defender. The second loop mirrors
	/// every delta with the same fixed Scale vector, so position, scale and tilt (3+3-3-3 = 0) all
	/// return to where they began.
	/// </summary>
	public IEnumerator HeroMoveY(BoundUI obj) {
		float moveY = 15.0f;
		float rota = obj.IsAttack ? 3 : -3;
		Vector3 Scale = obj.transform.localScale * 0.025f;
		int index = 5;
		int count = 2;
		float z = 0.0f;
		for (int i = 0; i < index; ++i) {
			if (i > count) {
				z += rota;
				obj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, z));
			}
			obj.transform.localScale += Scale;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + moveY, obj.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
		moveY = -moveY;
		rota = -rota;
		for (int i = 0; i < index; ++i) {
			if (i > count) {
				z += rota;
				obj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, z));
			}
			obj.transform.localScale -= Scale;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + moveY, obj.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
	}

	public IEnumerator HeroMoveX(BoundUI obj) {
		float moveX = obj.IsAttack ? -11 : 11;
		// rota is 0 for both sides, so on step 3 only a zero rotation is written.
		float rota = obj.IsAttack ? 0 : 0;
		Vector3 Scale = -obj.transform.localScale * 0.005f;
		// Scale is negative, so y is too. The hero shrinks by 0.5% per step while drifting 11
		// units a step toward its side's outer edge and sinking by y. It then returns over four
		// mirrored steps.
		float y = obj.Bg.transform.localScale.y * (Scale.y / 2);
		
		int index = 4;
		int count = 2;
		float z = 0.0f;
		for (int i = 0; i < index; ++i) {
			if (i > count) {
				z += rota;
				obj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, z));
			}
			
			obj.transform.localScale += Scale;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x + moveX, obj.transform.localPosition.y + y, obj.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
		moveX = -moveX;
		rota = -rota;
		for (int i = 0; i < index; ++i) {
			if (i > count) {
				z += rota;
				obj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, z));
			}
			
			obj.transform.localScale -= Scale;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x + moveX, obj.transform.localPosition.y - y, obj.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
	}

	public IEnumerator HeroMoveYY(BoundUI obj, float time, int index = 10, bool isbool = true) {
		yield return WaitForSeconds (time);
		// Example: a local scale y of 1 and a Bg scale y of 100 give Scale.y 0.035 and y 1.75.
		// Over 10 steps the hero grows by 0.35 and sinks 17.5 units, then goes back. When isbool
		// is false, Scale.y and the raw y are negative, and the flip makes y positive again, so
		// the shrink also sinks the hero.
		Vector3 Scale = isbool ? obj.transform.localScale * 0.035f : -obj.transform.localScale * 0.035f;
		float y = obj.Bg.transform.localScale.y * (Scale.y / 2);
		y = isbool ? y : -y;
		for (int i = 0;i < index ; ++i) {
			obj.transform.localScale += Scale;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - y, obj.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
		for (int i = 0;i < index ; ++i) {
			obj.transform.localScale -= Scale;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + y, obj.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
	}
	public IEnumerator HeroMoveXX(BoundUI obj, float time, int index = 5, bool isbool = true) {
		yield return WaitForSeconds (time);
		Vector3 Scale = isbool ? obj.transform.localScale * 0.025f : -obj.transform.localScale * 0.025f;
		float y = obj.Bg.transform.localScale.y * (Scale.y / 2);
		// When shrinking, y is set to zero, so only the scale pulses. When growing, the hero rises
		// by y each step instead of sinking.
		if (!isbool) {
			y = 0;
		}
		ControlFight.Log (y);
		for (int i = 0;i < index ; ++i) {
			obj.transform.localScale += Scale;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + y, obj.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
		for (int i = 0;i < index ; ++i) {
			obj.transform.localScale -= Scale;
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - y, obj.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
	}

	public IEnumerator HeroJoggle(GameObject d, bool Isbool = true) {
		float moveL = 0;
		float moveX = Isbool ? 5 : -5;
		// moveL reaches 5 and then 10 before 15 breaks the loop. So d moves two steps of 5 (10
		// units) one way, then two steps back, and its z is forced to 0 throughout.
		while (true) {
			moveL += moveX;
			if (Mathf.Abs(moveL) > 10) {
				moveL = Mathf.Abs(moveL);
				break;
			}
			d.transform.localPosition = new Vector3(d.transform.localPosition.x + moveX, d.transform.localPosition.y, 0);
			yield return WaitForFixedUpdate();
		}
		moveL = 0;
		while (true) {
			moveL += moveX;
			if (Mathf.Abs(moveL) > 10) {
				moveL = Mathf.Abs(moveL);
				break;
			}
			d.transform.localPosition = new Vector3(d.transform.localPosition.x - moveX, d.transform.localPosition.y, 0);
			yield return WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Raises the alpha by 0.05 per step from _Alpha. The last alpha written is the last value that
	/// did not exceed max. After the loop, the object's active state is set to ISbool.
	/// </summary>
	public IEnumerator HerodDistinct(UITexture obj, float _Alpha, float max = 1.0f, bool ISbool = false) {
		obj.gameObject.SetActive (true);
		obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, _Alpha);
		float moveL = _Alpha;
		float Alpha = 0.05f;
		while (true) {
			moveL += Alpha;
			if (moveL > max) {
				obj.gameObject.SetActive(ISbool);
				break;
			}
			obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, moveL);
			yield return WaitForFixedUpdate();
		}
	}

	private IEnumerator SetScale(BoundUI obj, bool Isbool) {
		if (obj != null) {
			float Scale = -0.15f;
			float Speed = 0.0f;
			Vector3 v3;
			if (Isbool) {
				Speed = -10.0f;
				v3 = ControlFight.mTileAni.mInitAv3;
			} else {
				Speed = 10.0f;
				v3 = ControlFight.mTileAni.mInitDv3;
			}
			// Runs ten steps of 5 and stops when moveL passes 50. Meanwhile the hero slides 10
			// units per step and scale moves 1.0, 0.85, 0.70, 0.55, 0.40. At 0.40 the sign flips
			// and it grows back. At the end, position snaps to the stored initial spot for its
			// side and scale snaps to one.
			float moveL = 0.0f;
			while (true) {
				moveL += 5;
				if (moveL > 50.0f) {
					obj.transform.localPosition = v3;
					obj.transform.localScale = Vector3.one;
					break;
				}
				obj.transform.localScale = new Vector3(obj.transform.localScale.x + Scale , obj.transform.localScale.y + Scale, 1);
				if (obj.transform.localScale.x <= 0.5f) {
					Scale = -Scale;
				}
				obj.transform.localPosition = new Vector3(obj.transform.localPosition.x + Speed, obj.transform.localPosition.y, 0);
				yield return WaitForFixedUpdate();
			}
		}
	}

	public IEnumerator HeroDisappear(UISprite obj, float _Alpha) {
		obj.gameObject.SetActive (true);
		obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, _Alpha);
		float moveL = _Alpha;
		float Alpha = -0.05f;
		while (true) {
			moveL += Alpha;
			if (moveL < 0) {
				obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, _Alpha);
				obj.gameObject.SetActive(false);
				break;
			}
			obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, moveL);
			yield return WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// 通用获取等待时间
	/// </summary>
	public static WaitForSeconds WaitForSeconds(float seconds) {
		// When deltaTime is above 0.02, the inner test is also true, so the factor is 0.02/0.02 =
		// 1. For example, deltaTime 0.05 and seconds 2 still wait 2 seconds. Inside this class,
		// bare WaitForSeconds(x) calls resolve to this method.
		float Seconds = seconds;
		if (Time.deltaTime > 0.02f) {
			Seconds = seconds * (0.02f / (Time.deltaTime > 0.02 ? 0.02f : Time.deltaTime));
		}
		return new WaitForSeconds(Seconds);
	}
	public static WaitForFixedUpdate WaitForFixedUpdate() {
		// Each call makes a new instance, which resumes the coroutine after the next physics step.
		return new WaitForFixedUpdate();
	}

	public IEnumerator AddHpShow(BoundUI obj, int dps, float z, bool Isbool = true) {
		UILabel _hp = (Instantiate(Resources.Load("Battle/Prefabs/Hp/addhp")) as GameObject).GetComponent<UILabel>();
		_hp.depth = 35;
		// The label is parented to the hero so it follows it. It starts at the hero's origin at
		// the given z, with depth 35.
		_hp.transform.parent = obj.transform;
		_hp.transform.localScale = Vector3.one;
		_hp.text = "+" + dps;
		_hp.transform.localPosition = new Vector3(0, 0, z);
		// Either way, LivesRisk is started without waiting and later destroys the label on its
		// own. Isbool only decides whether the zoom runs first.
		if (Isbool) {
			yield return StartCoroutine (ZoomEffect (_hp.gameObject));
			StartCoroutine(LivesRisk(_hp));
		} else {
			StartCoroutine(LivesRisk(_hp));
			yield return WaitForFixedUpdate();
		}

	}


	public IEnumerator HpShow(BoundUI obj, int dps, float z, bool Isbool = true) {
		UILabel _hp = (Instantiate(Resources.Load("Battle/Prefabs/Hp/jshp")) as GameObject).GetComponent<UILabel>();
		_hp.depth = 99;
		// This label goes under the shared mDps layer with depth 99. It uses the hero's
		// localPosition x and y directly as its own local position.
		_hp.transform.parent = ControlFight.mTileAni.mDps.transform;
		_hp.transform.localScale = Vector3.one;
		_hp.text = dps + string.Empty;
		_hp.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, z);
		if (Isbool) {
			yield return StartCoroutine (ZoomEffect (_hp.gameObject));
			StartCoroutine(LivesRisk(_hp));
		} else {
			StartCoroutine(LivesRisk(_hp));
			yield return WaitForFixedUpdate();
		}
		
	}

	public IEnumerator ZoomEffect(GameObject obj) {
		Vector3 v3 = obj.transform.localScale * 0.5f;
		Vector3 Scale = Vector3.one;
		// From a scale of 1, the steps give 1.5, 2.25 and then 1.125, each 0.05 s apart. The z
		// scale is forced to 1.
		for (int i = 0; i < 3; ++ i) {
			if (i < 2) {
				Scale = obj.transform.localScale * 0.5f;
			} else {
				Scale = -(obj.transform.localScale * 0.5f);
			}
			obj.transform.localScale = new Vector3(obj.transform.localScale.x + Scale.x , obj.transform.localScale.y + Scale.y, 1);
			yield return WaitForSeconds(0.05f);
		}
	}
	 

	/// <summary>
	/// Rises 5 units per fixed step. moveL passes 100 on the 21st step, after 20 moves (100 units),
	/// and the label is then destroyed.
	/// </summary>
	public IEnumerator LivesRisk(UILabel _hp) {
		float moveL = 0;
		float moveY = 5.0f;
		while (true) {
			moveL += moveY;
			if (moveL > 100) {
				DestroyObject(_hp.gameObject);
				break;
			}
			_hp.transform.localPosition = new Vector3(_hp.transform.localPosition.x, _hp.transform.localPosition.y + moveY, _hp.transform.localPosition.z);
			yield return WaitForFixedUpdate();
		}
	}
}
