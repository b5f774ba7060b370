using UnityEngine;

/// <summary>
/// Popup that shows a ranking position and its chip and gem reward.
/// </summary>
public class rankingWindowController : MonoBehaviour {
	
	public UILabel rankText;
	public UILabel rewardText;
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// rewardText is only set when chip &gt; 0. With chip &lt;= 0, gem text is appended to whatever
	/// the label already held. With both &lt;= 0, it is left unchanged.
	/// </summary>
	public void initial(int rank, int chip, int gem){

		rankText.text = rank.ToString ();

		if (chip > 0){
			rewardText.text = chip + " CHIP";
			rewardText.text += "\n";
		}

		if (gem > 0) {
			rewardText.text += gem + "  GEM";
		}
	}

	public void closeWindow(){
		// Destroys the whole popup object, so the popup cannot be used again after it closes.
		Destroy (this.gameObject);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
