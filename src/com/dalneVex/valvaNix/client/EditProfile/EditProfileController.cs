/*
 * Runs the edit-profile popup: it collects display name, sex, birth date and country, sends them
 * through the profile system handler and shows the server's reply in resultLabel. initialize,
 * called from Start, fetches the handlers from the NetworkManager singleton and registers
 * onEditUserDataRs as the reply callback, so the popup must have started before a reply can be
 * shown. ShowPopUp clears the form and downloads the stored avatar over HTTP into the image
 * browser's preview. hasChangePic decides whether SendProfileData also uploads the picture through
 * SendImageToServerController. On success a non-empty new name is copied into the local user data
 * and the master menu.
 */
using UnityEngine;
using System.Collections;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.profileSystem;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.client.masterMenu;
using com.dalneVex.valvaNix.client.sendImageToServer;
using com.dalneVex.valvaNix.client.ImageBrowser;
using System.Collections.Generic;

namespace com.dalneVex.valvaNix.client.EditProfile
{
    public class EditProfileController : MonoBehaviour
    {
        ProfileSystemHandler profileHdl;
        ProfileSystemListener profileLtn;
        NetworkManager nwMgr;
        UserProfileManager userProfileMgr;
        UserData localUser;
        com.dalneVex.valvaNix.client.messageHandler.commonSystem.CommonSystemHandler commonHdl;
        public GameObject mainGroup;
        public UILabel nameLabel, sexLabel, birthDateLabel, countryLabel, resultLabel;
        public UIInput nameInput, sexInput, birthDateInput, countryInput;
        // Success, then failure; the scene may set its own.
        public Color[] resultColor = { new Color(0f, 1f, 0f), new Color(1f, 0f, 0f) };
        public bool hasChangePic;
        public UITexture newUploadImageObject;
        public SendImageToServerController sendImageControl;
        public ImageBrowserController imageBrowserControl;
        Texture2D oldPic;
        /// <summary>
        /// Set in Start to the instance that started most recently, so other code can reach the
        /// popup without holding a reference.
        /// </summary>
        public static EditProfileController current;
        // Use this for initialization
        void Start()
        {
            initialize();
            current = this;
        }

        /// <summary>
        /// Only raises the flag; alignDefaultPic lowers it again, and SendProfileData reads it to
        /// decide on an upload.
        /// </summary>
        public void toggleChangePic()
        {
            hasChangePic = true;
        }

        public void ResetPicUpload()
        {
            RequestProfileAvatar();
        }

        void initialize()
        {
            nwMgr = NetworkManager.getSingleton();
            userProfileMgr = UserProfileManager.getSingleton();
            commonHdl = (com.dalneVex.valvaNix.client.messageHandler.commonSystem.CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
            profileHdl = (ProfileSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.PROFILE_SYSTEM_HANDLER);
            profileLtn = (ProfileSystemListener)nwMgr.getSystemListener(SystemListenerType.PROFILE_SYSTEM_LISTENER);

            localUser = userProfileMgr.getLocalUserData();

            profileLtn.setOnEditUserDataRs(onEditUserDataRs);
        }

        /// <summary>
        /// Rewrites an eight-character date typed without dashes into year-month-day form in both
        /// the label and the input, e.g. "19900131" becomes "1990-01-31"; text of any other length,
        /// or already holding a dash at index 4, is left untouched.
        /// </summary>
        public void ParseToDateTime(string thatText, UILabel thatLabel, UIInput thatInput)
        {
            if (thatText.Length == 8 && thatText.Substring(4, 1) != "-")
            {
                thatLabel.text = thatText.Substring(0, 4) + "-" + thatText.Substring(4, 2) + "-" + thatText.Substring(6, 2);
                thatInput.value = thatLabel.text;
            }
        }

        public void ShowPopUp()
        {
            mainGroup.SetActive(true);
            // Inputs and labels are both emptied, and SendProfileData reads the labels, so a field
            // the user leaves alone is sent as an empty string.
            nameInput.value = string.Empty;
            sexInput.value = string.Empty;
            birthDateInput.value = string.Empty;
            countryInput.value = string.Empty;
            nameLabel.text = nameInput.value;
            sexLabel.text = sexInput.value;
            birthDateLabel.text = birthDateInput.value;
            countryLabel.text = countryInput.value;
            resultLabel.text = string.Empty;
            imageBrowserControl.previewObject.GetComponent<UITexture>().mainTexture = null;
            RequestProfileAvatar();
        }

        public void alignDefaultPic(Texture2D imageTexture)
        {
            print("126 : " + imageTexture.height);
            imageBrowserControl.previewObject.GetComponent<UITexture>().mainTexture = imageTexture;
            // MakePixelPerfect sizes the widget to the texture's own size; only the width is then
            // clamped to the browser's limit, and the height keeps its native value.
            imageBrowserControl.previewObject.GetComponent<UIWidget>().MakePixelPerfect();
            if (imageBrowserControl.previewObject.GetComponent<UIWidget>().width > imageBrowserControl.previewObjectWidthLimit)
            {
                imageBrowserControl.previewObject.GetComponent<UIWidget>().width = imageBrowserControl.previewObjectWidthLimit;
            }
            hasChangePic = false;
        }

        public void ClosePopUp()
        {
            mainGroup.SetActive(false);
        }


        public void SendProfileData()
        {
            string thatDisplayName = nameLabel.text;
            string thatSex = sexLabel.text;
            string thatBirthDate = birthDateLabel.text;
            string thatCountry = countryLabel.text;
            print("NAME : " + thatDisplayName + " / SEX : " + thatSex + "/  BDATE : " + thatBirthDate + " / COUNTRY : " + thatCountry);
            // The picture flag travels with the text fields, and the upload below starts whether
            // or not this call returned true.
            bool result = profileHdl.sendEditUserData(thatDisplayName, thatSex, thatBirthDate, thatCountry,hasChangePic);
            if (result == false)
            {
                print("CANNOT CONNECT TO SERVER");
            }
            if (hasChangePic)
            {
                sendImageControl.UploadPic(newUploadImageObject.mainTexture as Texture2D);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        void onEditUserDataRs(bool result, string description)
        {
            if (result)
            {
                resultLabel.text = "Success";
                resultLabel.color = resultColor[0];

                //insert into localUser and on profile overall
                if (nameLabel.text.Length > 0)
                {
                    // Only the display name is stored locally, and only when non-empty; sex, birth
                    // date and country are not copied into localUser.
                    localUser.setDisplayName(nameLabel.text);
                    MasterMenuController.current.updateName(nameLabel.text);
                }

            }
            else
            {
                resultLabel.text = description;
                resultLabel.color = resultColor[1];
            }
        }

        public void RequestProfileAvatar()
        {
            // Fetches the manager here instead of using the field set in initialize, so this call
            // does not depend on Start having run.
            userProfileMgr = UserProfileManager.getSingleton();
            UserData thatLocalData = userProfileMgr.getLocalUserData();
            int thatUserId = thatLocalData.getUserId();

            StartCoroutine(getImage(thatUserId));
        }

        public IEnumerator getImage(int userId)
        {
            // The avatar is served by the game server's HTTP side, the address uploads go to, under
            // a name built from the user id alone, e.g. user 42 becomes "Avatar_42".
            string url = new System.Uri(NetworkManager.getSingleton().getUploadURL()).GetLeftPart(System.UriPartial.Authority) + "/poker/playerAvatar/Avatar_" + userId;
            using (WWW downloadimage = new WWW(url))
            {
                // The loop waits one frame at a time until the request finishes; there is no
                // timeout. A failed download (none stored yet, or a network error) shows nothing.
                while (downloadimage.isDone == false)
                {
                    yield return new WaitForEndOfFrame();
                    print(downloadimage.bytesDownloaded);
                }
                if (!string.IsNullOrEmpty(downloadimage.error)) yield break;
                // The texture is assigned before the request is disposed, and the image browser's
                // PreviewNewTexture is called only after a download without error.
                imageBrowserControl.previewObject.GetComponent<UITexture>().mainTexture = downloadimage.texture;
                downloadimage.Dispose();
                imageBrowserControl.PreviewNewTexture();
            }
        }
    }
}
