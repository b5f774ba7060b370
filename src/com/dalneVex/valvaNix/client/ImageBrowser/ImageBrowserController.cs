using UnityEngine;
using com.dalneVex.valvaNix.client.EditProfile;

namespace com.dalneVex.valvaNix.client.ImageBrowser {
	/// <summary>
	/// The profile picture preview: shows a texture on previewObject no wider than
	/// previewObjectWidthLimit, and takes the picture chosen for upload.
	/// </summary>
	public class ImageBrowserController : MonoBehaviour {

		public GameObject previewObject;
		public int previewObjectWidthLimit;

		/// <summary>
		/// Sizes the preview to its texture, then scales it down to the width limit keeping its
		/// aspect.
		/// </summary>
		public void PreviewNewTexture() {
			UIWidget widget = previewObject.GetComponent<UIWidget>();
			widget.MakePixelPerfect();
			if (widget.width > previewObjectWidthLimit) {
				widget.height = widget.height * previewObjectWidthLimit / widget.width;
				widget.width = previewObjectWidthLimit;
			}
		}

		/// <summary>
		/// Takes the chosen image file: shows it on the preview and marks it as the edit profile's
		/// new picture to upload.
		/// </summary>
		public void OnImageChosen(string path) {
			Texture2D picture = new Texture2D(2, 2);
			picture.LoadImage(System.IO.File.ReadAllBytes(path));
			previewObject.GetComponent<UITexture>().mainTexture = picture;
			PreviewNewTexture();
			EditProfileController.current.newUploadImageObject.mainTexture = picture;
			EditProfileController.current.toggleChangePic();
		}
	}
}
