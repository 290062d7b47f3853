/*
 * Changes the renderer's material render queue once at start, then disables itself.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class setRenderQueue : MonoBehaviour
{
	public bool _add = true;
	public int _renderQueue = -1;
	void Start()
	{
		// With the defaults the queue drops by one.
		if (_add)
			renderer.material.renderQueue += _renderQueue;
		else
			renderer.material.renderQueue = _renderQueue;
		enabled = false;
	}
}
