/*
 * Runs the game-over popup, which offers a restart, a paid revive or a quit. ShowPopup fills the
 * labels from DataManager and plays the open animation. It also subscribes to the static close
 * events of the purchase and confirm popups, so that closing one of them hands focus back here.
 * SetFocus turns the 10-second auto-restart countdown in Update on and off. Close is shared by the
 * restart and revive paths: it resets the countdown, drops the subscriptions and raises
 * closePopupEvent for the owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameOverPopup : MonoBehaviour {
	public UILabel count;
	public UIButton autoRestart;
	public UIButton autoRevive;
	public UILabel needJewel;
	public UISprite frame;
	
	int restartCount;
	public event CloseEventHandler closePopupEvent;
	/// <summary>
	/// Gates the countdown. ShowPopup and SetFocus(true) set it, and Close and SetFocus(false)
	/// clear it.
	/// </summary>
	bool enabeCounting = false;
	/// <summary>
	/// Seconds elapsed in the countdown. SetFocus does not reset it, so a countdown paused by
	/// another dialog resumes where it stopped; only Close and the auto-button layout reset it to
	/// zero.
	/// </summary>
	float sumTimeForCount = 0;
	bool executedAuto = false;
	
	public GameObject restart;
	public GameObject revive;
	public UIScrollBar scrollbar;
	public UILabel stage;
	public UILabel gameoverContent;
	public UILabel restartContent;
	public UILabel restartButtonTitle;
	
	void Start () {
		restartButtonTitle.text = Locale.Text("Restart");
		gameoverContent.text = Locale.Text("Unfortunately you are annihilated.\r\nWhat do you want to do?");
		restartContent.text = Locale.Text("Start again from the first stage");
		// ShowPopup rewrites this label on every show, so it reflects the user's current restart
		// stage rather than the one at Start.
		stage.text = string.Format(Locale.Text("Start again from the {0}th stage"), Singleton<DataManager>.Instance.userData.GetRestartStage());
	}
	
	bool canAutoRestart;
	/// <summary>
	/// The countdown runs only while canAutoRestart is set and the popup holds focus (a dialog
	/// over it stops it); clearing it before calling OnClickRestart keeps the restart from firing
	/// again on the next frame.
	/// </summary>
	void Update () {
		if (canAutoRestart && enabeCounting) {
			if (sumTimeForCount < 10) {
				sumTimeForCount += Time.deltaTime;
				// Seconds left are rounded up: after 3.2 s, CeilToInt(6.8) gives 7, so the title
				// reads Restart(7s) with the localized words.
				restartButtonTitle.text = string.Format("{0}({1}{2})", Locale.Text("Restart"), Mathf.CeilToInt(10.0f - sumTimeForCount).ToString(), Locale.Text("s"));
			} else {
				canAutoRestart = false;
				OnClickRestart();
			}
		}
	}
	
	void OnClosePopupEvent() {
		SetFocus(true);
	}

	void OnDestroy() {
		// A scene loaded while the popup is shown destroys it without Close.
		PurchasePopup2.closePopupEvent -= OnClosePopupEvent;
		PurchasePopup3.closePopupEvent -= OnClosePopupEvent;
		ConfirmPopup.closePopupEvent -= OnClosePopupEvent;
		ConfirmPopup.confirmPopupEvent -= OnConfirmPopupEvent;
	}
	
	bool GetEnableCounting() {
		if (Singleton<DataManager>.Instance.IsAutoRestart() || Singleton<DataManager>.Instance.IsAutoRevive())
			return enabeCounting;
		
		return false;
	}
	
	public void SetFocus(bool focus) {
		if (focus) {
			enabeCounting = true;
			// Focus moves the UI camera's event mask to the Popup layer and puts this popup on
			// that layer; losing focus only moves the popup back to UI and leaves the mask alone.
			SingletonMono<UIManager>.Instance.SetUICameraEventMask(LayerType.Popup);
			Util.SetLayer(transform, LayerType.Popup);
		} else {
			enabeCounting = false;
			Util.SetLayer(transform, LayerType.UI);
		}
	}
	
	public int GetNeedAmount(AssetType at) {
		// Heart returns the restart cost; every other asset type returns the revive jewel cost.
		if (at == AssetType.Heart)
			return DataManager.GetNeedToRestartHeart();
		else
			return DataManager.GetNeedToReviveJewel();
	}
	
	public void ShowPopup() {
		restartButtonTitle.text = Locale.Text("Restart");
		
		// Read once per show. It drives the countdown in Update, whether the restart tooltip
		// appears here, and whether Close dismisses that tooltip.
		canAutoRestart = Singleton<DataManager>.Instance.userData.CanAutoRestart();
		needJewel.text = DataManager.GetNeedToReviveJewel().ToString();
		count.text = DataManager.GetRestartCount().ToString();
		restartCount = DataManager.GetRestartCount();
		enabeCounting = true;
		stage.text = string.Format(Locale.Text("Start again from the {0}th stage"), Singleton<DataManager>.Instance.userData.GetRestartStage());
		
		UpdateAutoButton();
		
		// These subscriptions are static, so Close and OnDestroy must remove them again.
		PurchasePopup2.closePopupEvent += OnClosePopupEvent;
		PurchasePopup3.closePopupEvent += OnClosePopupEvent;
		ConfirmPopup.closePopupEvent += OnClosePopupEvent;
		
		// The popup body is looked up by absolute scene path; if the hierarchy changes, Find
		// returns null.
		GameObject go = GameObject.Find("/UI Root/Popup/PopupGameOver/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Open);
		
		// When auto restart is unavailable, the restart tooltip appears half a second after the
		// open animation starts.
		if (!canAutoRestart)
			Invoke("ShowTooltip", 0.5f);
	}
	
	void ShowTooltip() {
		SingletonMono<GameTooltip>.Instance.Show(GameTooltipType.Restart);
	}
		
	void Close() {
		// Dismissing through OnClick stores the restart tooltip's seen flag in PlayerPrefs.
		if (!canAutoRestart)
			SingletonMono<GameTooltip>.Instance.OnClick();
		
		GameObject go = GameObject.Find("/UI Root/Popup/PopupGameOver/Popup");
		SingletonMono<UIManager>.Instance.PopupAnimation(go, PopupAnimationType.Close);
		
		enabeCounting = false;
		// Resetting here makes the next show count down from the full 10 s.
		sumTimeForCount = 0;
		
		PurchasePopup2.closePopupEvent -= OnClosePopupEvent;
		PurchasePopup3.closePopupEvent -= OnClosePopupEvent;
		ConfirmPopup.closePopupEvent -= OnClosePopupEvent;
		
		executedAuto = false;
		
		// The event is raised only after this popup has unsubscribed from the other popups'
		// events.
		if (closePopupEvent != null)
			closePopupEvent();
		SoundManager.instance.playSound("gameover", 0f);
		SoundManager.instance.PlayBGM(0);
	}
	
	public void OnClickGameQuit() {
		SetFocus(false);
		SingletonMono<GameManager>.Instance.GameQuitPopup();
	}
	
	public void OnClickRestart() {
		// The battle is unpaused before the restart or revive is issued.
		SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
		SingletonMono<GameManager>.Instance.DoRestart();
		
		Close();
	}
	
	public void OnClickRevive() {
		// A zero revive cost skips the balance check; ConsumeAsset is still called, with 0.
		if (GetNeedAmount(AssetType.Jewel) == 0) {
			SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
			Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, GetNeedAmount(AssetType.Jewel));
			SingletonMono<GameManager>.Instance.DoRevive();
		
			Close();
		}
		else {
			if (Singleton<DataManager>.Instance.IsConsumeableAsset(AssetType.Jewel, GetNeedAmount(AssetType.Jewel))) {
				SingletonMono<GameManager>.Instance.SetPausePlayBattle(false);
				Singleton<DataManager>.Instance.ConsumeAsset(AssetType.Jewel, GetNeedAmount(AssetType.Jewel));
				SingletonMono<GameManager>.Instance.DoRevive();
			
				Close();
			}
			else {
				// With too few jewels, the countdown pauses and a confirm popup opens; either
				// answer restores focus through OnConfirmPopupEvent.
				SetFocus(false);
				SingletonMono<UIManager>.Instance.ShowConfirmPopup(ConfirmPopupType.NotEnoughRuby);
				ConfirmPopup.confirmPopupEvent += OnConfirmPopupEvent;
			}
		}
	}
	
	void OnConfirmPopupEvent(bool confirm) {
		// This is a one-shot handler: it removes itself before restoring focus, so later confirm
		// popups do not reach this one.
		ConfirmPopup.confirmPopupEvent -= OnConfirmPopupEvent;
		SetFocus(true);
	}
	
	public void OnClickAutoRestart() {
		// The setting lives in DataManager, and the buttons are redrawn from it.
		Singleton<DataManager>.Instance.SetAutoRestart();
		UpdateAutoButton();
	}
	
	public void OnClickAutoRevive() {
		Singleton<DataManager>.Instance.SetAutoRevive();
		UpdateAutoButton();
	}
	
	void UpdateAutoButton() {
	}
	
	/// <summary>
	/// Waits one frame before updating each auto button's sprite. With neither auto mode on, it
	/// hides the counter and uses the short layout (frame 485, buttons at -197 and -353). Otherwise
	/// it resets the countdown and uses the tall layout (frame 574, buttons at -285 and -443).
	/// </summary>
	IEnumerator coUpdateAutoButton() {
		yield return null;
		if (Singleton<DataManager>.Instance.IsAutoRestart()) {
			autoRestart.normalSprite = "skillA";
		} else {
			autoRestart.normalSprite = "skillAdisabled";
		}
		
		yield return null;
		if (Singleton<DataManager>.Instance.IsAutoRevive()) {
			autoRevive.normalSprite = "skillA";
		} else {
			autoRevive.normalSprite = "skillAdisabled";
		}
		
		if (!Singleton<DataManager>.Instance.IsAutoRestart() && !Singleton<DataManager>.Instance.IsAutoRevive()) {
			count.gameObject.SetActive(false);
			
			frame.height = 485;
			Vector2 pos = restart.transform.localPosition;
			pos.y = -197;
			restart.transform.localPosition = pos;
			
			pos = revive.transform.localPosition;
			pos.y = -353;
			revive.transform.localPosition = pos;
		}
		else {
			sumTimeForCount = 0.0f;
			
			frame.height = 574;
			
			Vector2 pos = restart.transform.localPosition;
			pos.y = -285;
			restart.transform.localPosition = pos;
			
			pos = revive.transform.localPosition;
			pos.y = -443;
			revive.transform.localPosition = pos;
			
			count.gameObject.SetActive(true);
		}
	}
}
