/*
 * Drives the start scene: it sets up language, messages, locale, GPGS and sound, then walks a
 * chain of server calls. Each handler unsubscribes itself and starts the next step: server info,
 * then version, then a version comparison that either shows a popup or starts loading. Loading
 * waits 2 seconds, initializes DataManager, waits for user data, and then loads scene 1 in the
 * background while the progress bar fills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartManager : MonoBehaviour {
	public UIProgressBar progress;
    public GameObject loading;
	public UILabel loadingLabel;

	// Use this for initialization
	void Start () {
        DataManager.language = Application.systemLanguage; //언어 Set

        SingletonMono<MsgManager>.Instance.Init(); //MessageManager Init
        Locale.Init(); //다국어 Locale Init
        SingletonMono<GPGSManager>.Instance.Init(); //GPGS Init
        SoundManager.instance.SetSoundList(); //Sound Init

        SingletonMono<WWWManager>.Instance.GetServerInfo(); //Server Info 요청
        WWWManager.getServerInfoEventHandler += OnGetServerInfoEvent; //Listener
	}

	// Update is called once per frame
	void Update () {
    }

    private void OnGetServerInfoEvent(bool isOk, SystemPopupType pt = SystemPopupType.ConnectError, string description = "") { //Server Info 요청 결과 후 이벤트
        // The handler removes itself first, so a later raise of the static event does not start
        // this chain again.
        WWWManager.getServerInfoEventHandler -= OnGetServerInfoEvent; //Listener 제거

        if (isOk) {
            GetVersion();            
        } else {
            //Server Status Error
            Util.ShowPopup(pt, description); //시스템 팝업 출력
        }
    }

    private void GetVersion() {
        SingletonMono<WWWManager>.Instance.GetVersion();
        WWWManager.getVersionEvent += OnGetVersionEvent; //Listner
    }

    private void OnGetVersionEvent(string version) {
        WWWManager.getVersionEvent -= OnGetVersionEvent; //Listner 제거

        VersionCompareResultType compareResult = Global.CLIENT_VERSION.CompareVersion(version); //서버와 버전 체크

        // Error and HaveToDownload show a popup and stop here. ShallYouDownload and Change go on
        // to load once their popup is closed.
        switch (compareResult) {
            case VersionCompareResultType.Error: //통신 오류
                Util.ShowPopup(SystemPopupType.ConnectError, string.Empty); //시스템 팝업 출력
                break;

            case VersionCompareResultType.Ok: //버젼 체크 완료
                Loading();
                break;

            case VersionCompareResultType.HaveToDownload: //강제 다운로드                
                Util.ShowPopup(SystemPopupType.HaveToDownload, string.Empty); //시스템 팝업 출력
                break;

            case VersionCompareResultType.ShallYouDownload: //다운로드 할거야?
                // The close handler is attached before the popup is shown, so its close event
                // cannot be missed.
                PopupSystem.closePopupEvent += OnClosePopupEvent;
                Util.ShowPopup(SystemPopupType.ShallYouDownload, string.Empty); //시스템 팝업 출력
                break;

            case VersionCompareResultType.Change: //계정 인증 필요
                PopupSystem.closePopupEvent += OnClosePopupEvent;
                Util.ShowPopup(SystemPopupType.Change, string.Empty); //시스템 팝업 출력
                break;
        }
    }

    private void OnClosePopupEvent() {
        PopupSystem.closePopupEvent -= OnClosePopupEvent;
        Loading();
    }

    public void Loading() {
        StartCoroutine(coLoading());
    }

    IEnumerator coLoading() {
        yield return new WaitForSeconds(2);

        Singleton<DataManager>.Instance.Init();

        while (!Singleton<DataManager>.Instance.userData.loadComplete) {
            yield return null;
        }

        if (Singleton<DataManager>.Instance.userData.loadComplete) {
            AsyncOperation op = Application.LoadLevelAsync(1);
            // With activation held back, the operation's progress stops at 0.9, which is why the
            // loop below checks against 0.9.
            op.allowSceneActivation = false;

            loadingLabel.text = "Loading..";

            while (op.progress < 0.9f) {
                progress.value = op.progress;
                yield return null;
            }

            if (SystemInfo.deviceType != DeviceType.Desktop) {
                float sumTime = 0f;
                float delay = 3f;

                while (sumTime < delay)
                {
                    // This fills the last tenth of the bar over 3 seconds; for example, after 1.5
                    // seconds the bar reads 0.9 + 0.5 × 0.1 = 0.95. Desktop skips this and
                    // activates the scene at once.
                    progress.value = 0.9f + sumTime/delay*0.1f;
                    sumTime += Time.deltaTime;
                    yield return null;
                }
            }
            
            op.allowSceneActivation = true;
        }
    }
}
