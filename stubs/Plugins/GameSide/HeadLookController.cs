// Stand-in for the head-look script (Unity's HeadLookController sample as the game adapted it): HeadLookController.
// It keeps the character, its neck and head and the look settings, and turns no bones. Built with the game's scripts
// (src/Game.csproj), as it names the game's charBase.
using UnityEngine;

public class HeadLookController
{
	charBase m_owner;
	Transform m_neck;
	Transform m_head;
	Vector3 m_lookVector;
	Vector3 m_upVector;
	float m_rotMul;
	float m_rotSpeed;
	bool m_enabled = true;

	public HeadLookController(charBase owner, Transform neck, Transform head, Vector3 lookVector, Vector3 upVector, float rotMul, float rotSpeed)
	{
		m_owner = owner;
		m_neck = neck;
		m_head = head;
		m_lookVector = lookVector;
		m_upVector = upVector;
		m_rotMul = rotMul;
		m_rotSpeed = rotSpeed;
	}

	public void SetEnable(bool enable)
	{
		m_enabled = enable;
	}

	public void HeadLook_LateUpdate()
	{
	}
}
