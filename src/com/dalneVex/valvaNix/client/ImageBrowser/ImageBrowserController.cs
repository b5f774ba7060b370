using UnityEngine;
using com.dalneVex.valvaNix.client.EditProfile;

namespace com.dalneVex.valvaNix.client.ImageBrowser {
	/// <summary>
	/// The profile picture preview: shows a texture on previewObject no wider than
	/// previewObjectWidthLimit, and takes a picked image file as the new picture to upload.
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
		/// What picking a picture does: the file becomes the preview and the edit popup's new
		/// picture, which is then uploaded on save.
		/// </summary>
		public void OpenImage(string path) {
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(System.IO.File.ReadAllBytes(path));
			previewObject.GetComponent<UITexture>().mainTexture = texture;
			PreviewNewTexture();
			EditProfileController.current.newUploadImageObject.mainTexture = texture;
			EditProfileController.current.toggleChangePic();
		}
	}
}
