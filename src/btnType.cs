/// <summary>
/// Numbers UI button and window kinds in bands per window group: inventory 10–13, mission 15–16,
/// shop 20–22, edit 30–45, skill 50–51 and sliders 100–101, then single windows from 110 to 140.
/// TYPE_BUTTON is an alias of None, so both are 0 and compare equal. A switch cannot list them as
/// separate cases.
/// </summary>
public enum btnType
{
	None			= 0,
	TYPE_BUTTON		= None,
	TYPE_FIELD		= 1,
	//--------------- gameInven_win
	gameInven_slot_item		= 10,
	gameInven_slot_btn		= 11,
	gameInven_slot_statBtn	= 12,
	gameInven_slot_title	= 13,
	//--------------- mission_win
	mission_slot_item		= 15,
	mission_slot_btn		= 16,
	//--------------- shop_win
	shop_slot_item			= 20,
	shop_slot_btn			= 21,
	shop_slot_statBtn		= 22,
	//--------------- edit_win
	edit_undo				= 30,
	edit_confirm			= 31,
	edit_hFlip				= 40,
	edit_sell				= 41,
	edit_ok					= 42,
	edit_create				= 43,

	edit_cancel				= 44,
	edit_next				= 45,
	//---------------
	skill_slot_item			= 50,
	skill_slot_btn			= 51,
	//--------------- slider
	slide_shop				= 100,
	slide_editMode			= 101,

	//--------------- cropwin
	crop_win				= 110,
	
	//--------------- statObj_win
	statObj_win				= 120,
	
	//--------------- statChar_win
	statChar_win			= 130,

	//--------------- harvest_win
	harvest_win				= 140,
};
