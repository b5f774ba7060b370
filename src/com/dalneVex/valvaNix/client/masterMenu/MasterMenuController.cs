using UnityEngine;

namespace com.dalneVex.valvaNix.client.masterMenu {
	/// <summary>
	/// The top bar (player name, VIP logo) kept across scenes: the first instance stays as current,
	/// later ones remove themselves.
	/// </summary>
	public class MasterMenuController : MonoBehaviour {

		public static MasterMenuController current;

		public GameObject vipLogo;
		public UILabel nameLabel;

		void Awake () {
			if (current != null && current != this) {
				Destroy(gameObject);
				return;
			}
			current = this;
			DontDestroyOnLoad(gameObject);
		}

		void Start () {
			if (current == this && UserProfileManager.getSingleton().getLocalUserData() != null) {
				updateName(UserProfileManager.getSingleton().getLocalUserData().getDisplayName());
			}
		}

		public void updateName(string displayName) {
			nameLabel.text = displayName;
		}
	}
}
