/*
 * Shows Appodeal banner and interstitial ads through static helpers, and moves canvas elements up
 * to make room for a bottom banner. ADS_RequestBanner shows a loaded banner and sets the static
 * adsLoaded flag, which AdCallbackListener also sets. While that flag is on and the coloring mode
 * is not shape selection, FixedUpdate snapshots positions once in CalculateSizes and then
 * reapplies the ad layout through Resize on every physics step. GameManager.projectDesign chooses
 * which elements move and by how much. ADS_HideBanner clears the flag, which stops the
 * reapplication; Resize(false) moves elements back to their snapshot positions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdMobManager : MonoBehaviour {
	
	#region ADs
	/// <summary>
	/// Shared flag read by FixedUpdate; set by a banner show or load callback and cleared by
	/// ADS_HideBanner.
	/// </summary>
	public static bool adsLoaded = false;
	public static void ADS_RequestBanner()
	{
		Debug.Log ("Requesting banner");
		// Nothing happens if the banner is not yet loaded: no callbacks are registered and no
		// retry is scheduled.
		if (Appodeal.isLoaded (Appodeal.BANNER_BOTTOM))
		{
			Appodeal.setBannerCallbacks (new AdCallbackListener());
			Appodeal.show (Appodeal.BANNER_BOTTOM);
			// Set right away, so the layout shifts on the next physics step without waiting for
			// onBannerLoaded.
			adsLoaded = true;

		}
	}

	public static void ADS_ShowInterstitial()
	{
		if (Appodeal.isLoaded (Appodeal.INTERSTITIAL))
		{
			Appodeal.show (Appodeal.INTERSTITIAL);
		} else
		{
			// Only registers callbacks when nothing is loaded. That listener only logs, so a later
			// load does not show the interstitial by itself.
			Appodeal.setInterstitialCallbacks (new InterstitialCallbackListener());
		}
		

	}

	public static void ADS_HideBanner()
	{
		Appodeal.hide (Appodeal.BANNER_BOTTOM);
		// Clearing the flag stops FixedUpdate from reapplying the ad layout, but elements stay
		// where they are until Resize(false) is called.
		adsLoaded = false;
	}

	private static void BannerView_AdLoaded(object sender, EventArgs e)
	{
		adsLoaded = true;
	}
	#endregion

	public static int drawModeEnteredCount;

	/// <summary>
	/// Assigned in the Inspector. CalculateSizes reads all nine positions in both designs, so every
	/// one must be set.
	/// </summary>
	public RectTransform bottomPanel, backing, colorField, backButton, arrowsParent, colorFieldTwo, colorPalletMenu, template, header;


	// Calculations for banner size
	private Vector3 bottomPanelInitialPos, backingInitialPos, colorFieldInitialPos,backButtonInitialPos, arrowsParentInitialPos, colorFieldTwoInitialPos, colorPalletMenuInitialPos, templateInitialPos, headerInitialPos;
	private Vector2 bottomPanelInitialOffset;
	/// <summary>
	/// Bottom padding of bottomPanel's HorizontalLayoutGroup, captured so it can be restored.
	/// </summary>
	private int bottomPanelInitialBottomPadding;

	private Vector3 bottomPanelAdsPos, backingAdsPos, colorFieldAdsPos, backButtonAdsPos,arrowsParentAdsPos,colorFieldTwoAdsPos, colorPalletMenuAdsPos, templateAdsPos, headerAdsPos;
	private Vector2 bottomPanelAdsOffset;
	private int bottomPanelAdsBottomPadding;

	/// <summary>
	/// Ensures the initial positions are captured only once, on the first qualifying FixedUpdate;
	/// later moves never overwrite the snapshot.
	/// </summary>
	private bool calculationsDone;

	private void FixedUpdate()
	{
		// Resize uses its default ads=true here, so the ad layout is reapplied on every physics
		// step while the condition holds.
		if(adsLoaded && ColoringManager.currentMode != ColoringManager.ColorMode.SHAPE_SELECTION)
		{
			if (!calculationsDone) 
			{
				CalculateSizes ();
			}
			Resize ();
		}
	}
	/// <summary>
	/// Snapshots the current world positions as "initial", then derives ad positions by adding
	/// world-unit offsets to them.
	/// </summary>
	void CalculateSizes () {

		// Initial canvas' element positions
		bottomPanelInitialPos = bottomPanel.position;
		backingInitialPos = backing.position;
		colorFieldInitialPos = colorField.position;
		backButtonInitialPos = backButton.position;
		arrowsParentInitialPos = arrowsParent.position;
		colorFieldTwoInitialPos = colorFieldTwo.position;
		colorPalletMenuInitialPos = colorPalletMenu.position;
		templateInitialPos = template.position;
		headerInitialPos = header.position;

		bottomPanelInitialOffset = bottomPanel.offsetMax;
		// Throws if bottomPanel has no HorizontalLayoutGroup, since GetComponent would return
		// null.
		bottomPanelInitialBottomPadding = bottomPanel.GetComponent<HorizontalLayoutGroup>().padding.bottom;

		// Canvas' element positions being aligned with ads
		if(GameManager.projectDesign == GameManager.Design.first)
		{
			bottomPanelAdsPos = new Vector3(bottomPanel.position.x, bottomPanel.position.y + 1.25f, bottomPanel.position.z);
			backButtonAdsPos = new Vector3 (backButton.position.x, backButton.position.y + 0.5f, backButton.position.z);
			backingAdsPos = new Vector3 (backing.position.x, backing.position.y + 0.5f, backing.position.z);
			colorFieldAdsPos = new Vector3 (colorField.position.x, colorField.position.y + 0.5f, colorField.position.z);
			arrowsParentAdsPos = new Vector3 (arrowsParent.position.x, arrowsParent.position.y + 1.0f, arrowsParent.position.z);
			colorFieldTwoAdsPos = new Vector3 (colorFieldTwo.position.x, colorFieldTwo.position.y + 0.5f, colorFieldTwo.position.z);
			colorPalletMenuAdsPos = new Vector3 (colorPalletMenu.position.x, colorPalletMenu.position.y + 0.5f, colorPalletMenu.position.z);
			templateAdsPos = new Vector3 (template.position.x, template.position.y + 0.5f, template.position.z);

			// For example, offsetMax.y of 0 becomes 120, which lowers the panel's top inset by 120
			// units.
			bottomPanelAdsOffset = new Vector2 (bottomPanel.offsetMax.x, bottomPanel.offsetMax.y + 120);
			bottomPanelAdsBottomPadding = 130;
		}
		if(GameManager.projectDesign == GameManager.Design.second)
		{
			backingAdsPos = new Vector3 (backing.position.x, backing.position.y + 0.5f, backing.position.z);
			colorFieldAdsPos = new Vector3 (colorField.position.x, colorField.position.y + 0.5f, colorField.position.z);
			colorFieldTwoAdsPos = new Vector3 (colorFieldTwo.position.x, colorFieldTwo.position.y + 0.5f, colorFieldTwo.position.z);
			colorPalletMenuAdsPos = new Vector3 (colorPalletMenu.position.x, colorPalletMenu.position.y + 0.5f, colorPalletMenu.position.z);
			templateAdsPos = new Vector3 (template.position.x, template.position.y + 0.5f, template.position.z);
			headerAdsPos = new Vector3 (header.position.x, header.position.y + 0.5f, header.position.z);

			// Scales with screen height. With Screen.height 1920, the offset grows by 163.2 and
			// the padding becomes (int)211.2 = 211.
			bottomPanelAdsOffset = new Vector2 (bottomPanel.offsetMax.x, bottomPanel.offsetMax.y + Screen.height * 0.085f);
			bottomPanelAdsBottomPadding = (int)(Screen.height * 0.11f);
		}
		// Ad positions for the other design stay at their default zero, but Resize only applies
		// the fields for the active design.
		calculationsDone = true;
	}

	/// <summary>
	/// Moves elements of canvas (which are different for different designs) to make space for ads or moves them back
	/// to initial positions.
	/// </summary>
	/// <param name="ads">If set to <c>true</c> resize for displaying banner.</param>
	public void Resize (bool ads = true) {

		// Before the first snapshot, a Resize call of either kind changes nothing.
		if (!calculationsDone) 
		{
			return;
		}

		if (ads) {

			// Move elements of canvas to make space for ads
			if(GameManager.projectDesign == GameManager.Design.first)
			{
				backButton.position = backButtonAdsPos;
				backing.position = backingAdsPos;
				colorField.position = colorFieldAdsPos;
				arrowsParent.position = arrowsParentAdsPos;
				colorFieldTwo.position = colorFieldTwoAdsPos;
				colorPalletMenu.position = colorPalletMenuAdsPos;
				template.position = templateAdsPos;
			}
			else if(GameManager.projectDesign == GameManager.Design.second)
			{
				backing.position = backingAdsPos;
				colorField.position = colorFieldAdsPos;
				colorFieldTwo.position = colorFieldTwoAdsPos;
				colorPalletMenu.position = colorPalletMenuAdsPos;
				template.position = templateAdsPos;
				header.position = headerAdsPos;
			}

			// Applied in both designs after the per-design moves.
			bottomPanel.offsetMax = bottomPanelAdsOffset;
			bottomPanel.GetComponent<HorizontalLayoutGroup>().padding.bottom = bottomPanelAdsBottomPadding;

		} else {

			// Move elements of canvas to initial positions
			if(GameManager.projectDesign == GameManager.Design.first)
			{
				backing.position = backingInitialPos;
				colorField.position = colorFieldInitialPos;
				backButton.position = backButtonInitialPos;
				arrowsParent.position = arrowsParentInitialPos;
				colorFieldTwo.position = colorFieldTwoInitialPos;
				colorPalletMenu.position = colorPalletMenuInitialPos;
				template.position = templateInitialPos;
				// Restores header from the snapshot even though the first design's ad layout does
				// not move it.
				header.position = headerInitialPos;
			}
			else if(GameManager.projectDesign == GameManager.Design.second)
			{
				backing.position = backingInitialPos;
				colorField.position = colorFieldInitialPos;
				colorFieldTwo.position = colorFieldTwoInitialPos;
				colorPalletMenu.position = colorPalletMenuInitialPos;
				template.position = templateInitialPos;
				header.position = headerInitialPos;
			}

			bottomPanel.offsetMax = bottomPanelInitialOffset;
			bottomPanel.GetComponent<HorizontalLayoutGroup>().padding.bottom = bottomPanelInitialBottomPadding;
		}
	}

	/// <summary>
	/// Implements every rewarded video callback as a no-op.
	/// </summary>
	public class RewardedVideoCallbackListener : IRewardedVideoAdListener
	{
		public void onRewardedVideoClosed()
		{
		}

		public void onRewardedVideoFailedToLoad()
		{
		}

		public void onRewardedVideoFinished(int amount, string name)
		{
		}

		public void onRewardedVideoLoaded()
		{
		}

		public void onRewardedVideoShown()
		{
		}
	}

}
