using LitJson;

/// <summary>
/// A NotiCenter listener; data is the event's payload, or null when the event carries none.
/// </summary>
public delegate void CallBack(JsonData data);
