// Stand-in for the camera image-effect asset: dirtyLensEffect, the camera's dirty-lens danger effect.
// It keeps the character in danger and the last damage, and draws nothing. Built with the game's scripts
// (src/Game.csproj), as it names the game's stat_1.
using UnityEngine;

public class dirtyLensEffect : MonoBehaviour
{
	stat_1 m_stat;
	float m_damage;

	public void Set(stat_1 stat, float damage)
	{
		m_stat = stat;
		m_damage = damage;
	}

	// Ends the danger of that character (of any, with null); immediate ends it without a fade.
	public void OffDanger(stat_1 stat = null, bool immediate = false)
	{
		if (stat != null && stat != m_stat)
			return;
		m_stat = null;
		m_damage = 0f;
	}
}
