/*
 * Seventeen resource load kinds numbered 0 to 16 in declaration order, with Object first.
 */
using UnityEngine;

public enum resLoadType
{
	Object,
	GameObject,
	Texture,
	Font,
	TextAsset,
	TextureAtlas,

	UIManagerGame,

	game_condition,
	chat_win,
	btn_chat,

	appManager,
	
	stageInfo,
	cameraTrack,

	satellite,

	popupEffect,  

	shadowCircle,
	
	charBase,
};
