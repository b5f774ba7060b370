/*
 * At start, puts the camera on negative z at the aspect-based distance from PlatformUtility.
 */
using UnityEngine;
namespace com.dalneVex.valvaNix.client.utility
{
	public class CameraUtility : MonoBehaviour{

		void Start(){

			float cameraDistance = PlatformUtility.getScaledCameraDistance ();
			gameObject.transform.localPosition = new Vector3 (0, 0, -cameraDistance );
		}
		void Update()
		{
		}
	}
}
