/*
 * Draws a top-most immediate-mode GUI layer. Start and OnDestroy keep uim's count of such layers.
 * OnGUI sets the layer's depth on layout and repaint events, but it draws the default GUI camera
 * and the _GUIDraw callback on repaint only.
 */
using UnityEngine;

public class topMostGUI : MonoBehaviour {

	[System.NonSerialized] public GUIDrawType.GUIDraw _GUIDraw;
	[System.NonSerialized] public UILayer _UILayer;
	int _curLayer;

	void Start() {
		_curLayer = gu.GetLayer(_UILayer);
		if(uim._this != null) uim._this._topMostGUICount++;
	}
	void OnDestroy() {
		if(uim._this != null) uim._this._topMostGUICount--;
	}

	void OnGUI() {
		if(Event.current.type != EventType.Repaint && Event.current.type != EventType.Layout) {
			return;
		}
		bool isDraw = false;
		if(Event.current.type == EventType.Repaint) {
			isDraw = true;
		}

		GUI.depth = _curLayer;
		if(!isDraw) {
			return;
		}

		uim._this.GUICamera_DrawOnGUI( isDraw, true);		// for Default
		if(_GUIDraw != null)
		{
			_GUIDraw();
		}
	}
}
