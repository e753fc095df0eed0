using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine.Purchasing;

/// <summary>
/// Other scripts reach it through SingletonMono&lt;WWWManager&gt;.Instance. All requests run as
/// coroutines on this one component, so stopping or destroying it ends whatever is in flight.
/// </summary>
public class WWWManager : SingletonMono<WWWManager> {
	/// <summary>
	/// These events are static, so a subscriber stays attached until it unsubscribes. Every raise
	/// is guarded by a null check, so a reply with no listener is dropped without error.
	/// </summary>
	public static event LoadImageEventHandler loadImageEvent;
	public static event OpponentFoundEventHandler opponentFoundEvent;
	public static event GetServerInfoEventHandler getServerInfoEventHandler;
	public static event GetVersionEventHandler getVersionEvent;
	
	/// <summary>
	/// Handle of the save coroutine started by SaveGameData, kept so that a newer save can stop an
	/// older one. coSaveGameData clears it when it finishes.
	/// </summary>
	private IEnumerator ieSaveGameData;
	/// <summary>
	/// Counts the saves whose reply asked for an update. It is never reset, so the update popup is
	/// rate-limited over the whole session.
	/// </summary>
	private int confirmCount;

	/// <summary>
	/// Switches both AddField's encryption of outgoing values and ToData's decryption of incoming
	/// ones. The two must stay in step with the server.
	/// </summary>
	private bool applyEncrypt = true;

	/// <summary>
	/// Filled from the GetVersion reply. It stays empty until that request succeeds, so code that
	/// reads it must run after the getVersionEvent callback.
	/// </summary>
	public string IAPKey = string.Empty;

	// Kept across scenes: the IAPKey and requests begun in the start scene (the portrait upload) outlive it.
	void Awake() {
		DontDestroyOnLoad( gameObject );
	}

	/// <summary>
	/// Every outgoing value passes through here. With encryption on, the value first gets an "M"
	/// prefix and the prefixed text is encrypted. With encryption off, the raw value is added.
	/// Empty strings are still prefixed and sent, never skipped.
	/// </summary>
	private void AddField( WWWForm form, string key, string value ) {
		if( applyEncrypt ) {
			value = "M" + value;
			value = Encryption.EncryptIt( value );
		}
		form.AddField( key, value );
	}

	/// <summary>
	/// Decodes one value from a reply. When the decrypted text is exactly 32 characters long, every
	/// '\0' character is removed wherever it sits. For example, a 32-character result with five
	/// '\0' characters becomes 27 characters, while a 31- or 33-character result comes back
	/// unchanged.
	/// </summary>
	private string ToData( string data ) {
		if( applyEncrypt ) {
			data = Encryption.DecryptIt( data );
			if( data.Length == 32 ) {
				string result = string.Empty;
				for( int i = 0; i < 32; ++i ) {
					if( data[i] != 0x0 ) {
						result += data[i];
					}
				}

				data = result;
			}
		}

		return data;
	}

	/// <summary>
	/// Asks whether the server is up and records server and client times together, so later code
	/// can compare the two clocks.
	/// </summary>
	public void GetServerInfo() {
		StartCoroutine( coGetServerInfo() );
	}

	IEnumerator coGetServerInfo() {
		WWWForm form = new WWWForm();
		AddField( form, "Mode", "GetServerInfo" );

		byte[] rawData = form.data;
		WWW www = new WWW( DataManager.URL, rawData ); 

		yield return www;
		Debug.Log( "s:" + www.text );
		// A transport error is reported as ConnectError with no description.
		if( www.error != null ) {
			if( getServerInfoEventHandler != null ) {
				getServerInfoEventHandler( false, SystemPopupType.ConnectError, string.Empty );
			}
		}
		else {
			JsonData json = JsonMapper.ToObject( www.text );
			
			// An empty JSON reply is reported as a connection error as well, in the else branch
			// below.
			if( json.Count > 0 ) {
				string serverInfo = ToData( json["ServerInfo"].ToString() );
				string description = ToData( json["Description"].ToString() );
				// serverTime and clientTime are set on every non-empty reply, including the
				// SERVERDOWN case.
				DataManager.serverTime = ToData( json["ServerTime"].ToString() );
				DataManager.clientTime = Util.Now24();

				// Only the exact decoded text SERVERDOWN counts as down. The server's description
				// is then passed on for the popup, and any other text counts as success.
				if( serverInfo == "SERVERDOWN" ) {
					if( getServerInfoEventHandler != null ) {
						getServerInfoEventHandler( false, SystemPopupType.ServerDown, description );
					}
				}
				else {
					if( getServerInfoEventHandler != null ) {
						getServerInfoEventHandler( true, SystemPopupType.ConnectError, string.Empty );
					}
				}
			}
			else {
				if( getServerInfoEventHandler != null ) {
					getServerInfoEventHandler( false, SystemPopupType.ConnectError, string.Empty );
				}
			}
		}
	}
	
	/// <summary>
	/// Sends the platform, free-version flag, client version, language and package so the server
	/// can choose the version to report.
	/// </summary>
	public void GetVersion() {
		StartCoroutine( coGetVersion() );
	}

	IEnumerator coGetVersion() {
		WWWForm form = new WWWForm();
		AddField( form, "Mode", "GetVersion" );
		AddField( form, "OS", Util.GetOS().ToString() );
		AddField( form, "FV", Global.FREE_VERSION ? "1" : "0" );
		AddField( form, "ClientVersion", Global.CLIENT_VERSION.GetVersion() );
		AddField( form, "LANG", DataManager.language.ToString() );
		AddField( form, "Package", Global.PACKAGE );
		
		byte[] rawData = form.data;
		WWW www = new WWW( DataManager.URL, rawData ); 
		
		yield return www;
		if( www.error == null ) {
			JsonData json = JsonMapper.ToObject( www.text );
			if( json.Count > 0 ) {
				string version = ToData( json["Version"].ToString() );
				// IAPKey and the two Global values are set before the event fires, so a handler
				// can already read them.
				IAPKey = ToData( json["IAPKey"].ToString() );
				Global.CHANGE_URL = ToData( json["CHANGE_URL"].ToString() );
				// NEW_PACKAGE_NAME is URL-unescaped rather than passed through ToData, so this
				// field is read as plain text, not encrypted.
				Global.NEW_PACKAGE_NAME = WWW.UnEscapeURL( json["NEW_PACKAGE_NAME"].ToString() );
				if( getVersionEvent != null ) {
					getVersionEvent( version );
					// yield break stops the fall-through below. Without it, a successful call
					// would raise the event a second time with an empty version.
					yield break;
				}
			}
		}
		// Reached on a transport error, an empty reply, or when nobody listens. A listener gets an
		// empty string to mean no version was obtained.
		if( getVersionEvent != null ) {
			getVersionEvent( string.Empty );
		}
	}

	/// <summary>
	/// Logs the device in and loads the account. The Init* values and Max*Count limits travel with
	/// the request. After that, the server-driven drop and boss tuning and the full local UserData
	/// are read from the reply.
	/// </summary>
	IEnumerator coLoadGameData() {
		WWWForm form = new WWWForm();
		AddField( form, "Mode", "LoadData" ); 
		AddField( form, "LogonDeviceName", SystemInfo.operatingSystem );
		AddField( form, "LogonDeviceModel", SystemInfo.deviceModel );
		AddField( form, "LogonDeviceType", SystemInfo.deviceType.ToString() );
		AddField( form, "LogonVersion", Global.CLIENT_VERSION.GetVersion() );
		AddField( form, "LogonDate", Util.Now() );
		AddField( form, "InitGold", Global.INIT_GOLD.ToString() );
		AddField( form, "InitJewel", Global.INIT_JEWEL.ToString() );

		AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
		AddField( form, "UserGID", Singleton<DataManager>.Instance.GetUserGID() );
		AddField( form, "UserPortrait", Singleton<DataManager>.Instance.GetUserPortrait() );	
		AddField( form, "UserName", Singleton<DataManager>.Instance.GetUserName() );
		AddField( form, "Language", DataManager.language.ToString() );
		AddField( form, "Package", Global.PACKAGE );
		AddField( form, "MaxCharCount", Global.MAX_CHARACTER_DATA.ToString() );
		AddField( form, "MaxStatCount", Global.MAX_STAT_DATA.ToString() );
		AddField( form, "MaxSkillCount", Global.MAX_SKILL_DATA.ToString() );
		// Purchased is the inverse of the FV flag that GetVersion and the save send: a free build
		// reports "0" here but "1" there.
		AddField( form, "Purchased", Global.FREE_VERSION ? "0" : "1" );
		// LogonDate, LastLoginDate and LastPvPDate each take their own Util.Now() call, so they
		// may differ slightly.
		AddField( form, "LastLoginDate", Util.Now() );
		AddField( form, "LastPvPDate", Util.Now() );

		byte[] rawData = form.data;
		WWW www = new WWW( DataManager.URL, rawData ); 

		yield return www;
		if( www.error != null ) {
			Debug.Log( "error" );
		}
		else {
			JsonData json = JsonMapper.ToObject( www.text );
			if( json.Count > 0 ) {
				// InvariantCulture makes the '.' decimal separator parse the same on every device
				// locale. A value with a comma, or text that is not a number, throws and ends the
				// coroutine before JsonToUserData runs.
				DataManager.itemDropChance = float.Parse( ToData( json["ItemDropChance"].ToString() ), CultureInfo.InvariantCulture );
				DataManager.consumeItemChance = float.Parse( ToData( json["ConsumeItemChance"].ToString() ), CultureInfo.InvariantCulture );
				DataManager.materialItemChance = float.Parse( ToData( json["MaterialItemChance"].ToString() ), CultureInfo.InvariantCulture );
				DataManager.legendItemChange = float.Parse( ToData( json["LegendItemChange"].ToString() ), CultureInfo.InvariantCulture );
				DataManager.epicItemChance = float.Parse( ToData( json["EpicItemChance"].ToString() ), CultureInfo.InvariantCulture );
				DataManager.rareItemChance = float.Parse( ToData( json["RareItemChance"].ToString() ), CultureInfo.InvariantCulture );
				DataManager.bossAttackPower = float.Parse( ToData( json["BossAttackPower"].ToString() ), CultureInfo.InvariantCulture );

				JsonToUserData( json, Singleton<DataManager>.Instance.userData );
			}
			else {
				Debug.Log( "coLoadGameData() Error!! www.text:" + www.text );
			}
		}
	}

	/// <summary>
	/// Fills userData from the first record, json[0], of a reply. It is shared by the login,
	/// opponent search and user-lookup paths, and every field is decoded with ToData. Any int.Parse
	/// that meets non-numeric text throws and leaves userData partly filled, without the SetData
	/// call at the end. The method also overwrites shared state: the DataManager singleton's ladder
	/// season and end date, and the static reward values. Parsing an opponent's or another user's
	/// record therefore replaces those for the local player too.
	/// </summary>
	void JsonToUserData( JsonData json, UserData userData ) {
		userData.userID = ToData( json[0]["UserID"].ToString() );
		userData.userGID = ToData( json[0]["UserGID"].ToString() );
		userData.userName = ToData( json[0]["UserName"].ToString() );
		
		userData.userPortrait = ToData( json[0]["UserPortrait"].ToString() );
		
		userData.currentStage = int.Parse( ToData( json[0]["CurrentStage"].ToString() ) );
		userData.maxClearStage = int.Parse( ToData( json[0]["MaxClearStage"].ToString() ) );
		userData.realMaxClearStage = int.Parse( ToData( json[0]["RealMaxClearStage"].ToString() ) );
        userData.gold = int.Parse( ToData( json[0]["Gold"].ToString() ) );
        userData.heart = int.Parse( ToData( json[0]["Heart"].ToString() ) );
        userData.jewel = int.Parse( ToData( json[0]["Jewel"].ToString() ) );
        
        userData.heartRegenDate = ToData( json[0]["HeartRegenDate"].ToString() );
        
		userData.slotDataNo = int.Parse( ToData( json[0]["SlotDataNo"].ToString() ) );
		userData.slotData = ToData( json[0]["SlotData"].ToString() );
		
		userData.charDataNo = int.Parse( ToData( json[0]["CharDataNo"].ToString() ) );
		userData.charData = ToData( json[0]["CharData"].ToString() );

		userData.skillLevelData = ToData( json[0]["SkillLevelData"].ToString() );
		userData.statLevelData = ToData( json[0]["StatLevelData"].ToString() );
		
        //pvp
        userData.PvPDataNo = int.Parse( ToData( json[0]["PvPDataNo"].ToString() ) );
		userData.PvP3Data = ToData( json[0]["PvP3Data"].ToString() );
        userData.PvP5Data = ToData( json[0]["PvP5Data"].ToString() );
        userData.PvP8Data = ToData( json[0]["PvP8Data"].ToString() );

        userData.PvP3Power = int.Parse( ToData( json[0]["PvP3Power"].ToString() ) );
        userData.PvP5Power = int.Parse( ToData( json[0]["PvP5Power"].ToString() ) );
        userData.PvP8Power = int.Parse( ToData( json[0]["PvP8Power"].ToString() ) );

        userData.SeasonLadderRanking = int.Parse( ToData( json[0]["SeasonLadderRanking"].ToString() ) );
        userData.PvP3Ranking = int.Parse( ToData( json[0]["PvP3Ranking"].ToString() ) );
        userData.PvP5Ranking = int.Parse( ToData( json[0]["PvP5Ranking"].ToString() ) );
        userData.PvP8Ranking = int.Parse( ToData( json[0]["PvP8Ranking"].ToString() ) );
        
        userData.SeasonLadderRating = int.Parse( ToData( json[0]["SeasonLadderRating"].ToString() ) );
        userData.PvP3Rating = int.Parse( ToData( json[0]["PvP3Rating"].ToString() ) );
        userData.PvP5Rating = int.Parse( ToData( json[0]["PvP5Rating"].ToString() ) );
        userData.PvP8Rating = int.Parse( ToData( json[0]["PvP8Rating"].ToString() ) );
        
        userData.LastSeasonLadderRanking = int.Parse( ToData( json[0]["LastSeasonLadderRanking"].ToString() ) );
        
        userData.winCount = int.Parse( ToData( json[0]["WinCount"].ToString() ) );
        userData.loseCount = int.Parse( ToData( json[0]["LoseCount"].ToString() ) );
		
		userData.charInventoryData = ToData( json[0]["CharInventoryData"].ToString() );
		userData.gameInventoryData = ToData( json[0]["GameInventoryData"].ToString() );
	    userData.gameRuneInventoryData = ToData( json[0]["GameRuneInventoryData"].ToString() );
		userData.expandInventoryRow = int.Parse( ToData( json[0]["ExpandInventoryRow"].ToString() ) );
        userData.expandRuneInventoryCol = int.Parse( ToData( json[0]["ExpandRuneInventoryCol"].ToString() ) );
		
		userData.lastLoginDate = ToData( json[0]["LastLoginDate"].ToString() );
		userData.lastPvPDate = ToData( json[0]["LastPvPDate"].ToString() );
		userData.language = ToData( json[0]["Language"].ToString() );
        userData.gift = int.Parse( ToData( json[0]["Gift"].ToString() ) );
        
        // Only a decoded 1 gives true; 0 or any other number gives false.
        userData.reviewed = int.Parse( ToData( json[0]["Reviewed"].ToString() ) ) == 1 ? true : false;
        userData.setName = int.Parse( ToData( json[0]["SetName"].ToString() ) ) == 1 ? true : false;
        
        // When the decoded text is the literal string "null", storeItemData keeps whatever it held
        // before instead of taking that text.
        if( ToData( json[0]["StoreItemData"].ToString() ) != "null" ) {
            userData.storeItemData = ToData( json[0]["StoreItemData"].ToString() );
        }
        
        Singleton<DataManager>.Instance.ladderSeason = int.Parse( ToData( json[0]["Season"].ToString() ) );
        Singleton<DataManager>.Instance.ladderSeasonEndDate = ToData( json[0]["EndDate"].ToString() );
        
        DataManager.rewardItem = ( ItemID ) ( int.Parse( ToData( json[0]["RewardItem"].ToString() ) ) );
        DataManager.rewardJewel = int.Parse( ToData( json[0]["RewardJewel"].ToString() ) );
        DataManager.rewardGold = int.Parse( ToData( json[0]["RewardGold"].ToString() ) );
        
		// SetData runs last, so it sees every field assigned above.
		userData.SetData();
	}

	/// <summary>
	/// The portrait goes to UPLOAD_URL as a multipart file rather than through the encrypted form
	/// used by the other requests.
	/// </summary>
	public void UploadPortrait() {
		StartCoroutine( coUploadPortrait() );
	}

	IEnumerator coUploadPortrait() {
		// The five-second wait happens before GetImage is read. If no image is available by then,
		// the coroutine ends without uploading.
		yield return new WaitForSeconds( 5f );

		Texture2D tex = SingletonMono<GPGSManager>.Instance.GetImage();
		if( tex == null ) {
			yield break;
		}
		
		// The texture is rebuilt from its raw bytes with the same size and format and no mipmaps.
		// Scaling and encoding then work on this copy rather than on the texture GPGSManager
		// returned.
		Texture2D texCopy = new Texture2D( tex.width, tex.height, tex.format, false );
		texCopy.LoadRawTextureData( tex.GetRawTextureData() );
		texCopy.Apply();

		// The uploaded PNG is always 96x96, whatever the source size.
		texCopy = Util.ScaleTexture( texCopy, 96, 96 );
		
		byte[] bytes = texCopy.EncodeToPNG();
		
		
		WWWForm form = new WWWForm();
		// These fields are added directly to the form, not through AddField, so they are sent
		// unencrypted. The file is named after the user ID.
		form.AddField("frameCount", Time.frameCount.ToString());
		form.AddBinaryData("file", bytes, Singleton<DataManager>.Instance.GetUserID() + ".png", "image/png");
		
		WWW w = new WWW(Global.UPLOAD_URL, form);
		yield return w;
		
		Debug.Log( "www:" + w.text );
		if( w.error != null ){
			
			Debug.Log(w.error);
		}
	}

	/// <summary>
	/// Sets the ally or opponent portrait in the PvP UI from a URL.
	/// </summary>
	public void LoadImage( string url, bool isAlly ) {
		StartCoroutine( coLoadImage( url, isAlly ) );
	}

	IEnumerator coLoadImage( string url, bool isAlly ) {
		WWW www = new WWW( url );
		yield return www;

		// A failed download leaves the portrait unchanged. loadImageEvent still fires below, so
		// waiting code carries on either way.
		if( www.error == null && www.texture != null ) {
			if( isAlly ) {
				// Only the ally branch also sets the name label, taken from the local userData.
				// The opponent's name is set in coSearchUser.
				SingletonMono<UIManager>.Instance.allyName.text = Singleton<DataManager>.Instance.userData.userName;
				SingletonMono<UIManager>.Instance.portraitAlly.mainTexture = www.texture;
			}
			else {
				SingletonMono<UIManager>.Instance.portraitOpponent.mainTexture = www.texture;	
			}
		}

		if( loadImageEvent != null ) {
			loadImageEvent();
		}
	}

	/// <summary>
	/// A prevSeason of 0 selects the current ladderSeason, and any other value asks for that past
	/// season.
	/// </summary>
	public void ShowRankingList( PvPType pvpType, string lang, int prevSeason = 0 ) {
		StartCoroutine( coShowRankingList( pvpType, lang, prevSeason ) );
	}

	IEnumerator coShowRankingList( PvPType pvpType, string lang, int prevSeason ) {
		// The loading indicator is stopped at the end on every path that does not throw, including
		// transport errors and empty replies.
		Util.StartLoadingIndicator();

		WWWForm form = new WWWForm();
		AddField( form, "Mode", "RankingList" );
		AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
		AddField( form, "Lang", lang );
		if( prevSeason == 0 ) {
			AddField( form, "Season", Singleton<DataManager>.Instance.ladderSeason.ToString() );
		}
		else {
			AddField( form, "Season", prevSeason.ToString() );
		}
		AddField( form, "PvPType", pvpType.ToString() );

		byte[] rawData = form.data;
		WWW www = new WWW( DataManager.URL, rawData ); 
		
		yield return www;
		if( www.error == null ) {
			JsonData json = JsonMapper.ToObject( www.text );
			if( json.Count > 0 ) {

				List<UserRankingData> rankingList = new List<UserRankingData>();
				
				// The reply carries a "Count" key next to records indexed 0..Count-1. The loop
				// trusts Count, so a record missing at some index throws.
				int count = int.Parse( ToData( json["Count"].ToString() ) );

				for( int i = 0; i < count; ++i ) {
					UserRankingData data = new UserRankingData();
					data.userID = ToData( json[i]["UserID"].ToString() );
					data.userName = ToData( json[i]["UserName"].ToString() );
					data.userPortrait = ToData( json[i]["UserPortrait"].ToString() );
					data.rating = int.Parse( ToData( json[i]["Rating"].ToString() ) );
					data.ranking = int.Parse( ToData( json[i]["Ranking"].ToString() ) );
					
					rankingList.Add( data );
				}

				// PopupRanking is only handed the list on a non-empty reply. Otherwise the popup
				// gets nothing and only the indicator closes.
				SingletonMono<PopupRanking>.Instance.LoadRankingListEvent( rankingList );
			}
		}

		Util.StopLoadingIndicator();
	}

	/// <summary>
	/// Finds a PvP opponent. It sends the battle power of the chosen mode, and any type other than
	/// PVP3 or PVP5 uses PvP8Power. It reports the result through opponentFoundEvent, where null
	/// means no opponent.
	/// </summary>
	IEnumerator coSearchUser( PvPType pvpType ) {
		// Waits one frame before the form is built.
		yield return null;

		WWWForm form = new WWWForm();
		AddField( form, "Mode", "FindOpponent" );
		AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
		AddField( form, "PvPMode", pvpType.ToString() );
		
		switch( pvpType ) {
		case PvPType.PVP3:
			AddField( form, "BattlePower", Singleton<DataManager>.Instance.userData.PvP3Power.ToString() );
			break;
		case PvPType.PVP5:
			AddField( form, "BattlePower", Singleton<DataManager>.Instance.userData.PvP5Power.ToString() );
			break;
		default:
			AddField( form, "BattlePower", Singleton<DataManager>.Instance.userData.PvP8Power.ToString() );
			break;
		}
		
		byte[] rawData = form.data;
		WWW www = new WWW( DataManager.URL, rawData ); 
		
		yield return www;
		Debug.Log( "www:" + www.text );
		if( www.error != null ) {
			if( opponentFoundEvent != null ) {
				opponentFoundEvent( null );
			}
			Debug.Log( "www.error:" + www.error );
		}
		else {
			JsonData json = JsonMapper.ToObject( www.text );
			if( json.Count > 0 ) {
				// A fresh UserData receives the opponent's record, so the local player's own data
				// is not overwritten. JsonToUserData still replaces the shared season and reward
				// values.
				UserData userData = new UserData();
				userData.isAlly = false;

				JsonToUserData( json, userData );
				// pvpHistoryNo is stored on the local player's data. SendPvPResultWin later
				// reports the win against this match number.
				Singleton<DataManager>.Instance.userData.pvpHistoryNo = int.Parse( ToData( json["PvPHistoryNo"].ToString() ) );

				// Season and EndDate are read again from the reply's top level after
				// JsonToUserData read them from json[0]. Whichever is read last wins.
				Singleton<DataManager>.Instance.ladderSeason = int.Parse( ToData( json["Season"].ToString() ) );
				Singleton<DataManager>.Instance.ladderSeasonEndDate = ToData( json["EndDate"].ToString() );
				
				DataManager.rewardItem = ( ItemID ) ( int.Parse( ToData( json[0]["RewardItem"].ToString() ) ) );
				DataManager.rewardJewel = int.Parse( ToData( json[0]["RewardJewel"].ToString() ) );
				DataManager.rewardGold = int.Parse( ToData( json[0]["RewardGold"].ToString() ) );

                
                // The opponent's name label is set before the event, so handlers see it already
                // filled.
                SingletonMono<UIManager>.Instance.opponentName.text = userData.userName;
				
				if( opponentFoundEvent != null ) {
					opponentFoundEvent( userData );
				}
			}
			else {
				Debug.Log( "coSearchUser() Error!! www.text:" + www.text );
				if( opponentFoundEvent != null ) {
					opponentFoundEvent( null );
				}
			}
		}
	}

	public void GetOpponent( PvPType pvpType ) {
		StartCoroutine( coSearchUser( pvpType ) );
	}

	/// <summary>
	/// Requests the portrait URL. The downloaded data is not used after the download ends.
	/// </summary>
	void GetPortrait( UserData userData ) {
		StartCoroutine( coGetPortrait( userData ) );
	}

	IEnumerator coGetPortrait( UserData userData ) {
		WWW www = new WWW( userData.userPortrait );
		yield return www;
		
	}

	public void LoadGameData() {
		StartCoroutine( coLoadGameData() );
	}

	/// <summary>
	/// Only one tracked save runs at a time. A running save is stopped before its reply is handled,
	/// and a new one is started with the current data, so rapid calls send only the latest state.
	/// The second check is true on every path by then.
	/// </summary>
	public void SaveGameData() {
		if( ieSaveGameData != null ) {
			StopCoroutine( ieSaveGameData );
			ieSaveGameData = null;
		}
		
		if( ieSaveGameData == null ) {
			ieSaveGameData = coSaveGameData();
			StartCoroutine( ieSaveGameData );
		}
	}

	/// <summary>
	/// Starts a save that is not tracked in ieSaveGameData, so SaveGameData cannot cancel it.
	/// </summary>
	public void ForceSaveGameData() {
		StartCoroutine( coSaveGameData() );
	}

	/// <summary>
	/// Uploads the local player's progress, assets, PvP teams, slots, characters, levels and
	/// inventories, all read from DataManager at the moment the form is built. Changes made after
	/// that wait for the next save.
	/// </summary>
	IEnumerator coSaveGameData() {
		WWWForm form = new WWWForm();
		AddField( form, "Mode", "SaveData" ); 
		AddField( form, "OS", Util.GetOS().ToString() );
		AddField( form, "FV", Global.FREE_VERSION ? "1" : "0" );
		AddField( form, "ClientVersion", Global.CLIENT_VERSION.GetVersion() );
		AddField( form, "Package", Global.PACKAGE );
		AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
		AddField( form, "UserName", Singleton<DataManager>.Instance.GetUserName() );
		AddField( form, "UserPortrait", Singleton<DataManager>.Instance.GetUserPortrait() );	
		AddField( form, "Gold", Singleton<DataManager>.Instance.GetAsset( AssetType.Gold ).ToString() );
		AddField( form, "Jewel", Singleton<DataManager>.Instance.GetAsset( AssetType.Jewel ).ToString() );
		AddField( form, "Heart", Singleton<DataManager>.Instance.GetAsset( AssetType.Heart ).ToString() );
		AddField( form, "HeartRegenDate", Singleton<DataManager>.Instance.userData.heartRegenDate );
		AddField( form, "CurrentStage", Singleton<DataManager>.Instance.userData.currentStage.ToString() );
		AddField( form, "MaxClearStage", Singleton<DataManager>.Instance.userData.maxClearStage.ToString() );
        AddField( form, "Reviewed", Singleton<DataManager>.Instance.userData.reviewed ? "1" : "0" );
		
		AddField( form, "LastPvPDate", Singleton<DataManager>.Instance.userData.lastPvPDate );
		AddField( form, "PvP3Power", Singleton<DataManager>.Instance.userData.PvP3Power.ToString() );
        AddField( form, "PvP5Power", Singleton<DataManager>.Instance.userData.PvP5Power.ToString() );
		AddField( form, "PvP8Power", Singleton<DataManager>.Instance.userData.PvP8Power.ToString() );
		AddField( form, "PvPDataNo", Singleton<DataManager>.Instance.userData.PvPDataNo.ToString() );
		AddField( form, "PvP3Data", Singleton<DataManager>.Instance.userData.PvP3Data );
        AddField( form, "PvP5Data", Singleton<DataManager>.Instance.userData.PvP5Data );
        AddField( form, "PvP8Data", Singleton<DataManager>.Instance.userData.PvP8Data );
		
		AddField( form, "SlotDataNo", Singleton<DataManager>.Instance.userData.slotDataNo.ToString() );
		AddField( form, "SlotData", Singleton<DataManager>.Instance.userData.slotData );
		AddField( form, "CharDataNo", Singleton<DataManager>.Instance.userData.charDataNo.ToString() );
		AddField( form, "CharData", Singleton<DataManager>.Instance.userData.charData );
		AddField( form, "SkillLevelData", Singleton<DataManager>.Instance.userData.skillLevelData );
		AddField( form, "StatLevelData", Singleton<DataManager>.Instance.userData.statLevelData );
		
		AddField( form, "ExpandInventoryRow", Singleton<DataManager>.Instance.userData.expandInventoryRow.ToString() );
		AddField( form, "ExpandRuneInventoryCol", Singleton<DataManager>.Instance.userData.expandRuneInventoryCol.ToString() );		

		AddField( form, "GameInventoryData", Singleton<DataManager>.Instance.userData.gameInventoryData );
		AddField( form, "GameRuneInventoryData", Singleton<DataManager>.Instance.userData.gameRuneInventoryData );
		AddField( form, "CharInventoryData", Singleton<DataManager>.Instance.userData.charInventoryData );
		AddField( form, "LastLoginDate", Singleton<DataManager>.Instance.userData.lastLoginDate );

		byte[] rawData = form.data;
		WWW www = new WWW( DataManager.URL, rawData ); 
		
		yield return www;
		if( www.error == null ) {
			JsonData json = JsonMapper.ToObject( www.text );
			if( json.Count > 0 ) {
				// The reply gives the pending gift count, which updates the inventory badge on
				// every successful save, and an update flag.
				int count = int.Parse( ToData( json["MyGiftCount"].ToString() ) );
				bool needUpdate = int.Parse( ToData( json["NeedUpdate"].ToString() ) ) == 1 ? true : false;

				SingletonMono<Inventory>.Instance.SetGiftItemCount( count );
				if( needUpdate ) {
					// The popup shows on the 1st, 31st, 61st… save that reports NeedUpdate. With
					// confirmCount at 0 it shows and the count becomes 1. Counts 1 to 29 only
					// increment. At 30 it shows again.
					if( confirmCount % 30 == 0 ) {
						ConfirmPopup.confirmPopupEvent -= OnConfirmUpdate; // still there while unanswered
						ConfirmPopup.confirmPopupEvent += OnConfirmUpdate;
						SingletonMono<UIManager>.Instance.ShowConfirmPopup( ConfirmPopupType.NeedToUpdate );
					}
					confirmCount++;
				}
			}
		}
		
		// Clearing the handle lets the next SaveGameData start without stopping anything.
		ieSaveGameData = null;
	}

	/// <summary>
	/// Detaches itself first, so one answer is handled once. Only a confirm opens DOWNLOAD_URL.
	/// </summary>
	void OnConfirmUpdate( bool confirm ) {
		ConfirmPopup.confirmPopupEvent -= OnConfirmUpdate;
		
		if( confirm ) {
			Application.OpenURL( Global.DOWNLOAD_URL );
		}
	}

	public void SendPurchaseLog( Product data ) {

		StartCoroutine( coSendPurchaseLog( data ) );
	}

	/// <summary>
	/// Sends the store transaction ID, the product ID and UIAPManager's current purchaseState. The
	/// reply is not read.
	/// </summary>
	IEnumerator coSendPurchaseLog( Product data ) {
		WWWForm form = new WWWForm();
		AddField( form, "Mode", "PurchaseLog" ); 
		AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
		AddField( form, "Package", Global.PACKAGE );
		AddField( form, "OrderID", data.transactionID );
		AddField( form, "ProductID", data.definition.id );
		AddField( form, "PurchaseState", SingletonMono<UIAPManager>.Instance.purchaseState );
		AddField( form, "Date", Util.Now() );

		byte[] rawData = form.data;
		WWW www = new WWW( DataManager.URL, rawData ); 

		yield return www;
	}

	public void SendAssetLog( AssetType asset, int amount, AssetGainReason reason, int beforeTotalAmount ) {
		
		StartCoroutine( coSendAssetLog( asset, amount, reason, beforeTotalAmount ) );
	}

	/// <summary>
	/// Sends the amount and the total before the change, so the server can rebuild the change. The
	/// reply is not read.
	/// </summary>
	IEnumerator coSendAssetLog( AssetType asset, int amount, AssetGainReason reason, int beforeTotalAmount ) {
		WWWForm form = new WWWForm();
		AddField( form, "Mode", "AssetLog" ); 
		AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
		AddField( form, "AssetType", asset.ToString() );
		AddField( form, "Amount", amount.ToString() );
		AddField( form, "BeforeTotalAmount", beforeTotalAmount.ToString() );
		AddField( form, "Reason", reason.ToString() );
		AddField( form, "Date", Util.Now() );
		
		byte[] rawData = form.data;
		WWW www = new WWW( DataManager.URL, rawData ); 
		
		yield return www;
	}

    public void SendConsumeGift() {

        StartCoroutine( coSendConsumeGift() );
    }
    
    /// <summary>
    /// Sends the gift value held in the local userData. Nothing local changes here.
    /// </summary>
    IEnumerator coSendConsumeGift() {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "ConsumeGift" ); 
        AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
        AddField( form, "Gift", Singleton<DataManager>.Instance.userData.gift.ToString() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        
        yield return www;
	}
    
    public void AddStoreItem( StoreItem item ) {

        StartCoroutine( coAddStoreItem( item ) );
    }
    
    /// <summary>
    /// Records a timed buff on the server. The "No" returned becomes item.itemNo, which the update
    /// and delete requests send. Calling either before this reply arrives sends the old itemNo.
    /// </summary>
    IEnumerator coAddStoreItem( StoreItem item ) {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "AddStoreItem" ); 
        AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
        AddField( form, "ItemBuffType", ( ( int ) item.itemBuffType ).ToString () );
        // finishDate is sent with its default ToString(), so its text depends on that type's
        // formatting.
        AddField( form, "FinishDate", item.finishDate.ToString() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        
        yield return www;
        // On a transport error itemNo keeps its previous value.
        if( www.error != null ) yield break;
        
        JsonData json = JsonMapper.ToObject( www.text );
		if( json.Count > 0 ) {
			item.itemNo = int.Parse( ToData( json["No"].ToString() ) );
        }
    }
    
    public void UpdateStoreItem( StoreItem item ) {

        StartCoroutine( coUpdateStoreItem( item ) );
    }
    
    /// <summary>
    /// Identifies the item only by itemNo, with no user ID in the form.
    /// </summary>
    IEnumerator coUpdateStoreItem( StoreItem item ) {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "UpdateStoreItem" ); 
        AddField( form, "ItemNo", item.itemNo.ToString() );
        AddField( form, "FinishDate", item.finishDate.ToString() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        
        yield return www;
        
        Debug.Log( "coUpdateStoreItem:" + www.text );
    }
    
    public void DeleteStoreItem( StoreItem item ) {

        StartCoroutine( coDeleteStoreItem( item ) );
    }
    
    /// <summary>
    /// Also identified only by itemNo.
    /// </summary>
    IEnumerator coDeleteStoreItem( StoreItem item ) {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "DeleteStoreItem" ); 
        AddField( form, "ItemNo", item.itemNo.ToString() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        
        yield return www;

        // The local removal runs after the request whether it succeeded or not, so the list can
        // drop an item the server still holds.
        Singleton<DataManager>.Instance.userData.storeItemList.Remove( item );
    }
    
    public void SendContact( string kind, string email, string content ) {

        StartCoroutine( coSendContact( kind, email, content ) );
    }
    
    /// <summary>
    /// Sends a support message with the package, version and user ID. The reply is not read.
    /// </summary>
    IEnumerator coSendContact( string kind, string email, string content ) {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "SendContact" ); 
        AddField( form, "Package", Global.PACKAGE );
        AddField( form, "Version", Global.CLIENT_VERSION.GetVersion() );
        AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
        AddField( form, "Kind", kind );
        AddField( form, "EMail", email );
        AddField( form, "Content", content );
        AddField( form, "Date", Util.Now() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        
        yield return www;
	}
    
    public void ADLog( AssetType at ) {

        StartCoroutine( coADLog( at ) );
    }
    
    /// <summary>
    /// Logs an ad reward by asset type with the configured UNITYADS_ID. The reply is not read.
    /// </summary>
    IEnumerator coADLog( AssetType at ) {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "ADLog" ); 
        AddField( form, "Package", Global.PACKAGE );
        AddField( form, "Version", Global.CLIENT_VERSION.GetVersion() );
        AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
        AddField( form, "ID", Global.UNITYADS_ID );
        AddField( form, "Type", at.ToString() );
        AddField( form, "Date", Util.Now() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        
        yield return www;
	}
    
    public void SetName() {

        StartCoroutine( coSetName() );
    }
    
    /// <summary>
    /// Sends the name currently held in userData, so the caller must set it there first.
    /// </summary>
    IEnumerator coSetName() {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "SetName" ); 
        AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
        AddField( form, "UserName", Singleton<DataManager>.Instance.userData.userName );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        
        yield return www;
	}
    
    /// <summary>
    /// With callback false, the request runs with no loading indicator and no popup. It only
    /// refreshes the gift count on the inventory.
    /// </summary>
    public void ShowGiftList( bool callback = true ) {
        StartCoroutine( coShowGiftList( callback ) );
    }
    
    IEnumerator coShowGiftList( bool callback ) {
        if( callback ) {
            Util.StartLoadingIndicator();
        }
        
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "MyGiftList" ); 
        AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );

        byte[] rawData = form.data;

        WWW www = new WWW( DataManager.URL, rawData ); 
        yield return www;

        if( www.error == null ) {
            JsonData json = JsonMapper.ToObject( www.text );
            
            if( json.Count > 0 ) {
                List<GiftInfo> giftList = new List<GiftInfo>();
                
                int count = int.Parse( ToData( json["Count"].ToString() ) );
                // Records are indexed 0..Count-1 next to the "Count" key. The numeric fields are
                // cast straight to the AssetType and ItemID enums.
                for( int i = 0; i < count; ++i ) {
                    GiftInfo data = new GiftInfo();
                    data.assetType = ( AssetType ) ( int.Parse( ToData( json[i]["AssetType"].ToString() ) ) );
                    data.itemID = ( ItemID ) ( int.Parse( ToData( json[i]["ItemID"].ToString() ) ) );
                    data.amount = int.Parse( ToData( json[i]["Amount"].ToString() ) );
					data.no = int.Parse( ToData( json[i]["No"].ToString() ) );
                    data.date = ToData( json[i]["Date"].ToString() );

                    giftList.Add( data );
                }
                    
                // The count is set even when no popup is shown. This keeps the badge in step with
                // the same number SaveGameData reports.
                SingletonMono<Inventory>.Instance.SetGiftItemCount( count );
                if( callback ) {
                    SingletonMono<PopupGiftBox>.Instance.LoadGiftListEvent( giftList );
                }
            }
        }
        
        if( callback ) {
            Util.StopLoadingIndicator();
        }
	}
    
    public void DeleteGift( GiftBoxItem item, int no ) {

        StartCoroutine( coDeleteGift( item, no ) );
    }
    
    /// <summary>
    /// Deletes one gift by its server number, then reloads the popup on success. A failure leaves
    /// the list as it was.
    /// </summary>
    IEnumerator coDeleteGift( GiftBoxItem item, int no ) {
        Util.StartLoadingIndicator();

        WWWForm form = new WWWForm();
        AddField( form, "Mode", "DeleteGift" ); 
        AddField( form, "No", no.ToString() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        yield return www;
        Util.StopLoadingIndicator(); // the reload below starts its own
        
        if( www.error == null ) {
            SingletonMono<PopupGiftBox>.Instance.LoadItem();
        }
	}
    
    public void SendPvPResultWin() {
        StartCoroutine( coSendPvPResultWin() );
    }
    
    /// <summary>
    /// Reports a win for the match numbered in pvpHistoryNo during the current ladderSeason. The
    /// win and loss counts come back from the server.
    /// </summary>
    IEnumerator coSendPvPResultWin() {

        WWWForm form = new WWWForm();
        AddField( form, "Mode", "PvPResultWin" ); 
        AddField( form, "Season", Singleton<DataManager>.Instance.ladderSeason.ToString() );
        AddField( form, "PvPHistoryNo", Singleton<DataManager>.Instance.userData.pvpHistoryNo.ToString() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData );  
        yield return www;
        
        if( www.error == null ) {
            JsonData json = JsonMapper.ToObject( www.text );
            
            if( json.Count > 0 ) {
                Singleton<DataManager>.Instance.userData.winCount = int.Parse( ToData( json["WinCount"].ToString() ) );
                Singleton<DataManager>.Instance.userData.loseCount = int.Parse( ToData( json["LoseCount"].ToString() ) );
            }
        }
        
        // Runs even after a failed report. With popupInfo false, the parsed user is not shown, but
        // JsonToUserData still refreshes the shared season and reward values.
        GetUserData( Singleton<DataManager>.Instance.GetUserID(), false );
	}
    
    public void GetUserData( string userID, bool popupInfo = true ) {
        StartCoroutine( coGetUserData( userID, popupInfo ) );
    }
    
    /// <summary>
    /// Loads any user's record into a new UserData, so the local player's data is left alone. It is
    /// shown only when popupInfo is true.
    /// </summary>
    IEnumerator coGetUserData( string userID, bool popupInfo ) {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "GetUserData" ); 
        AddField( form, "UserID", userID );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        yield return www;

        if( www.error == null ) {
            JsonData json = JsonMapper.ToObject( www.text );
            
            if( json.Count > 0 ) {
                UserData userData = new UserData();
                JsonToUserData( json, userData );

                if( popupInfo ) {
                    SingletonMono<PopupUserInfo>.Instance.SetUserData( userData );
                }
            }
        }
	}
    
    public void GetImage( string url, object caller ) {
        StartCoroutine( coGetImage( url, caller ) );
    }
    
    /// <summary>
    /// caller is only used for its type: the portrait is applied only when a PopupUserInfo asked,
    /// and other callers get nothing.
    /// </summary>
    IEnumerator coGetImage( string url, object caller ) {
        WWW www = new WWW( url );

        yield return www;
            
        if( www.error == null && www.texture != null && caller is PopupUserInfo ) {
            SingletonMono<PopupUserInfo>.Instance.SetPortrait( www.texture );
        }
	}
    
    public void GetPvPData( string userID ) {
        StartCoroutine( coGetPvPData( userID ) );
    }
    
    /// <summary>
    /// Fetches a user's PvP history. A decoded Result of 1 marks a win, and anything else a loss.
    /// </summary>
    IEnumerator coGetPvPData( string userID ) {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "GetPvPData" ); 
        AddField( form, "UserID", userID );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        yield return www;
        
        Debug.Log( "www.text:" + www.text );
        if( www.error == null ) {
            JsonData json = JsonMapper.ToObject( www.text );
            
            if( json.Count > 0 ) {
                List<PvPLogData> list = new List<PvPLogData>();
                int count = int.Parse( ToData( json["Count"].ToString() ) );
                for( int i = 0; i < count; ++i ) {
                    PvPLogData data = new PvPLogData();
                    data.userID = ToData( json[i]["UserID"].ToString() );
                    data.userName = ToData( json[i]["UserName"].ToString() );
                    data.userPortrait = ToData( json[i]["UserPortrait"].ToString() );
                    data.pvpType = ToData( json[i]["PvPType"].ToString() );
                    data.date = ToData( json[i]["Date"].ToString() );
                    data.result = int.Parse( ToData( json[i]["Result"].ToString() ) ) == 1 ? true : false;
                    data.rating = int.Parse( ToData( json[i]["Rating"].ToString() ) );

                    list.Add( data );
                }

                SingletonMono<PopupPvPLog>.Instance.LoadData( list );
            }
        }
	}
    
    public void LoadImages( List<RankingItem> rankingItems ) {
        StartCoroutine( coLoadImages( rankingItems ) );
    }

    /// <summary>
    /// Downloads portraits one after another, waiting for each before starting the next. A failed
    /// download is skipped and the loop carries on. Count is re-read each pass.
    /// </summary>
    IEnumerator coLoadImages( List<RankingItem> rankingItems ) {
        for( int i = 0; i < rankingItems.Count; ++i ) {
            WWW www = new WWW( rankingItems[i].userData.userPortrait );
            yield return www;
            if( www.error == null && www.texture != null ) {
                rankingItems[i].SetPortrait( www.texture );
            }
        }
	}
    
    public void LoadImages( List<PvPLogItem> list ) {
        StartCoroutine( coLoadImages( list ) );
    }
    
    /// <summary>
    /// Same sequential download for PvP log rows, read from each item's data.userPortrait.
    /// </summary>
    IEnumerator coLoadImages( List<PvPLogItem> list ) {
        for( int i = 0; i < list.Count; ++i ) {
            WWW www = new WWW( list[i].data.userPortrait );
            yield return www;
            if( www.error == null && www.texture != null ) {
                list[i].SetPortrait( www.texture );
            }
        }
	}

    public void UpdateVIP( VIPType vipType ) {

        StartCoroutine( coUpdateVIP( vipType ) );
    }
    
    /// <summary>
    /// Sends the VIP type as its integer value. The restart popup is shown after the reply, whether
    /// the request succeeded or not.
    /// </summary>
    IEnumerator coUpdateVIP( VIPType vipType ) {
        WWWForm form = new WWWForm();
        AddField( form, "Mode", "UpdateVIP" ); 
        AddField( form, "UserID", Singleton<DataManager>.Instance.GetUserID() );
        AddField( form, "VIPType", ( ( int ) vipType ).ToString() );
        
        byte[] rawData = form.data;
        WWW www = new WWW( DataManager.URL, rawData ); 
        yield return www;
        SingletonMono<PopupRestart>.Instance.Show();
    }
}
