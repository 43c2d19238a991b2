/*
 * Runs a screenshot-and-share flow through VSSHARE. TakeScreenShot starts a capture, and the
 * OnScreenshotTaken event opens the screenshot button. After 0.3 seconds the share screen is
 * opened and the busy flag is cleared. Event handlers stay attached only while the component is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalroDor.SharingSystem;

public class ShareManager : MonoBehaviour {
	/// <summary>
	/// Awake always overwrites this, so it points at the most recently awakened instance.
	/// </summary>
	public static ShareManager _instance;
	bool b_takingScreenShot = false;
	
	private void Awake() {
		//	singleton
		_instance = this;
	}

	void OnEnable() {
		VSSHARE.OnScreenshotTaken += OnScreenShotTaken;
		VSSHARE.OnButtonShareisIcon += OnShareIconVisible;
		VSSHARE.OnButtonShareIsClosed += OnCloseShareWindow;
	}
	
	void OnDisable() {
		VSSHARE.OnScreenshotTaken -= OnScreenShotTaken;
		VSSHARE.OnButtonShareisIcon -= OnShareIconVisible;
		VSSHARE.OnButtonShareIsClosed -= OnCloseShareWindow;
	}

	public void TakeScreenShot () {
		// Further calls are ignored until ShowScreenShot clears the flag.
		if (b_takingScreenShot) {
			return;
		}
		b_takingScreenShot = true;
		//	this will take screenshot and open sharing options automatically.
		VSSHARE.DOTakeScreenShot ();
	}

	void OnScreenShotTaken (Texture2D screenShot) {
		VSSHARE.DOOpenScreenshotButton ();
		StartCoroutine (ShowScreenShot ());
	}

	void OnShareIconVisible () {
	}

	IEnumerator ShowScreenShot () {
		yield return new WaitForSeconds(.3f);
		//	This will call the default share screen where user can share image to other applications
		VSSHARE.DOOnclickedOnIconScreenshot ();
		b_takingScreenShot = false;
	}

	void OnCloseShareWindow () {
	}

	IEnumerator RemoveShareButton () {
		yield return new WaitForSeconds(.5f);
		VSSHARE.DOHideScreenshotIcon ();
	}

	/// <summary>
	/// Deactivating the object also runs OnDisable, which detaches the event handlers.
	/// </summary>
	public void HideUI () {
		this.gameObject.SetActive(false);
	}
}
