using UnityEngine;

// Carried by the last coin of a collect effect: the cottage whose resource it collects.
public class CollectEffectData : MonoBehaviour
{
	public UserCottage cur_uc;
}
