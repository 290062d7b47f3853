using UnityEngine;

/// <summary>
/// One line of chat. netPeer.AddChat makes one per line of a message and keeps the last
/// _chatLineLimit of them in _listChat; the lobby chat lists and the game chat window draw them.
/// </summary>
public class chatData
{
    /// <summary>
    /// Seconds a new line stays in full colour; slotItem_gameChat fades it to grey over the last
    /// second.
    /// </summary>
    public const float _showTime = 10f;

    public chatType _type;
    public string _chat;
    public float _time;     // gu._time until which the line is shown bright; 0 once faded

    public chatData(chatType type, string chat)
    {
        _type = type;
        _chat = chat;
        _time = gu._time + _showTime;
    }
}
