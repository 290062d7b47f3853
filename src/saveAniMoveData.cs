/*
 * Two empty components; saveAniMoveDataAll also runs in edit mode.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class saveAniMoveData : MonoBehaviour
{
}
[ExecuteInEditMode]
public class saveAniMoveDataAll : MonoBehaviour
{
}
