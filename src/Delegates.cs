using UnityEngine;

// The game's event delegates (CloseEventHandler and ConfirmEventHandler are in ConfirmPopup.cs).

/// <summary>Raised by ItemInfo.RemoveItem when the item is gone, so its slot can clear itself.</summary>
public delegate void RemoveItemEventHandler();

/// <summary>Raised by DeviceManager when a swipe ends.</summary>
public delegate void WipeEventHandler(SwipeDirection direction);

/// <summary>Raised by DeviceManager when a touch is held long enough, with its screen position.</summary>
public delegate void LongTouchEventHandler(Vector2 touchPos);

/// <summary>Raised by SkillDataInfo when its cool time is over.</summary>
public delegate void ReadySkillEventHandler();

/// <summary>Raised by WWWManager with the PvP opponent found, or null when none was.</summary>
public delegate void OpponentFoundEventHandler(UserData opponent);

/// <summary>Raised by WWWManager when a portrait image has loaded.</summary>
public delegate void LoadImageEventHandler();

/// <summary>Raised by WWWManager with the server's version, or "" when the request failed.</summary>
public delegate void GetVersionEventHandler(string version);

/// <summary>Raised by WWWManager with the server state: ok, or the system popup to show and its text.</summary>
public delegate void GetServerInfoEventHandler(bool isOk, SystemPopupType pt, string description);
