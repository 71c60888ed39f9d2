/*
 * Holds three text assets assigned to the component; Awake does nothing.
 */
using UnityEngine;

public class Init : MonoBehaviour {

	public TextAsset heros;
	public TextAsset pve;
	public TextAsset PvePlot;
	void Awake() {
		
	}

}
