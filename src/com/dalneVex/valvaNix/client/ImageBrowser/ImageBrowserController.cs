using UnityEngine;

namespace com.dalneVex.valvaNix.client.ImageBrowser {
	/// <summary>
	/// The profile picture preview: shows a texture on previewObject no wider than
	/// previewObjectWidthLimit.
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
	}
}
