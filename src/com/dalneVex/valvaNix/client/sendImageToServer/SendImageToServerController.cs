using System.Collections;
using UnityEngine;

namespace com.dalneVex.valvaNix.client.sendImageToServer {
	/// <summary>
	/// Uploads the new profile picture as a multipart form POST to the server's upload address;
	/// the server keeps it as the user's avatar.
	/// </summary>
	public class SendImageToServerController : MonoBehaviour {

		public void UploadPic(Texture2D picture) {
			StartCoroutine(upload(picture.EncodeToPNG()));
		}

		private IEnumerator upload(byte[] bytes) {
			WWWForm form = new WWWForm();
			form.AddBinaryData("file", bytes, "Avatar_" + UserProfileManager.getSingleton().getLocalUserData().getUserId() + ".png", "image/png");
			using (WWW request = new WWW(NetworkManager.getSingleton().getUploadURL(), form)) {
				while (!request.isDone) {
					yield return null;
				}
				Debug.Log("SendImageToServerController.UploadPic " + (string.IsNullOrEmpty(request.error) ? "done" : request.error));
			}
		}
	}
}
