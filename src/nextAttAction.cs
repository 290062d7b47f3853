using System;

[Serializable]
public class nextAttAction {
    public float _stTime;       // 액션 시작 시간
    public float _duration;
    public string _action;      // 액션 명
}
