/*
 * Every 0.7 seconds while enabled, shows one of nine effect objects at random, never the previous
 * pick, by activating it and playing its alpha tween forward; onEndAnim reverses a given tween.
 */
using UnityEngine;

public class VipClubEffect : MonoBehaviour {

	public GameObject[] effect;
	private float currentShowTime;
	private float showTimePeriod = 0.7f;
	private int lastIndex;

	void Start () {
	
	}
	
	void Update () {
		if (currentShowTime > 0) {
			currentShowTime -= Time.deltaTime;
			if (currentShowTime <= 0f) {
				currentShowTime = showTimePeriod;

				// Range's int maximum is exclusive, so indices run 0 to 8 and effect must hold at
				// least nine entries.
				int index = UnityEngine.Random.Range(0, 9);
				while(lastIndex == index){
					index = UnityEngine.Random.Range(0, 9);
				}
				showEffect(index);
			}
		}
	
	}

	void OnEnable () {
		currentShowTime = showTimePeriod;
	}

	void showEffect(int effectNo){
		lastIndex = effectNo;
		if (!NGUITools.GetActive (effect[effectNo])) {
			NGUITools.SetActive(effect[effectNo], true);
		}

		TweenAlpha tw = effect [effectNo].GetComponent<TweenAlpha> ();
		tw.PlayForward ();
	}

	public void onEndAnim(TweenAlpha tween){
		tween.PlayReverse ();
	}
}
