using UnityEngine;

//-----------------------------------------------
public class help_win : WinBaseGUI
{
}
