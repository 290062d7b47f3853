/// <summary>
/// GUI-driven variant: Start only caches the WinBase and marks the draw type as GUI, and OnGUI, for
/// a shown, unhidden, non-transparent WinBase, sets GUI.depth from its layer and _SubLayer and
/// draws on Repaint, passing Layout through undrawn.
/// </summary>
public class ScrollBarBaseGUI : ScrollBarBase
{
  public UILayer _SubLayer = UILayer.Layer10;
  private void Start()
  {
    this.Init_ScrollBarBase();
    this._DrawType = BtnDrawType.GUI;
    return;
  }

  private void OnGUI()
  {
    if (!this._Btn._Show || this._Btn.IsParentHide() || this._Btn.GetCurColor().a <= 0f || (UnityEngine.Event.current.type != UnityEngine.EventType.Repaint && UnityEngine.Event.current.type != UnityEngine.EventType.Layout))
    {
      return;
    }
    bool draw = false;
    if (UnityEngine.Event.current.type == UnityEngine.EventType.Repaint)
    {
      draw = true;
    }
    UnityEngine.GUI.depth = gu.GetLayer(this._Btn._Layer, this._SubLayer);
    this.DrawScrollBar(draw);
    return;
  }
}
