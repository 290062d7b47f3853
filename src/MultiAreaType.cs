/// <summary>
/// struBase._type of a movable structure; charBase.GameTriggerOn hands type 2 to movableStru.
/// </summary>
public enum MultiAreaType
{
	Movable	= 2,
};
