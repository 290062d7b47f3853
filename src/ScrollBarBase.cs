/// <summary>
/// Draws fading three-part scrollbars (head cap, stretched body, tail cap) for the WinBase on the
/// same object, reading its scroll limit, current scroll offset and viewport. Start scales the
/// _AX/_AY insets by the UI scale, loads the six textures and caches the WinBase, after which a
/// caller runs DrawScrollBar for each GUI pass. DrawScrollBar positions and, in viewport mode,
/// culls the bar; DrawButton works out the faded color and picks which rectangles to pass;
/// DrawScrollV and DrawScrollH lay out and draw one axis each and return the body rectangle, kept
/// in _RectV2/_RectH2.
/// </summary>
public class ScrollBarBase : UnityEngine.MonoBehaviour
{
  /// <summary>
  /// Horizontal inset in pixels, rounded after UI scaling in Start; DrawScrollH trims it from both
  /// ends of its track, and DrawScrollV adds it to push the vertical bar out past the right edge.
  /// </summary>
  public float _AX;
  /// <summary>
  /// Vertical inset, used the same way: trimmed from both ends of the vertical track and added to
  /// push the horizontal bar down past the bottom edge.
  /// </summary>
  public float _AY;
  /// <summary>
  /// Each triple is head cap, stretched body and tail cap for one axis; Start overwrites any
  /// inspector values with textures loaded under UIRes.
  /// </summary>
  public UnityEngine.Texture _ScrollH1;
  public UnityEngine.Texture _ScrollH2;
  public UnityEngine.Texture _ScrollH3;
  public UnityEngine.Texture _ScrollV1;
  public UnityEngine.Texture _ScrollV2;
  public UnityEngine.Texture _ScrollV3;
  [System.NonSerialized()]
  public WinBase _Btn;
  [System.NonSerialized()]
  public BtnDrawType _DrawType;
  /// <summary>
  /// Body rectangle last returned by DrawScrollH, or the zero rect when the content fits; updated
  /// only on passes that draw.
  /// </summary>
  protected UnityEngine.Rect _RectH2;
  protected UnityEngine.Rect _RectV2;
  /// <summary>
  /// Copied from the WinBase in Init_ScrollBarBase; chooses between viewport-relative and plain
  /// positioning.
  /// </summary>
  private bool _usingViewport;
  [System.NonSerialized()]
  public float _AlphaEx = 1f;
  /// <summary>
  /// Fade timer: values above 1 draw fully opaque, and each drawing pass lowers it by 4 per second
  /// of UI time, so from 4 the bar stays solid for 0.75 s and then fades out over 0.25 s.
  /// </summary>
  protected float _Alpha = 4f;
  /// <summary>
  /// DrawScrollBar does nothing until this has cached _Btn; it needs a WinBase on the same
  /// GameObject.
  /// </summary>
  public void Init_ScrollBarBase()
  {
    this._Btn = this.GetComponent<WinBase>();
    this._usingViewport = this._Btn._UsingViewport;
    return;
  }

  private void Start()
  {
    // At scale 1 the insets are left as set; otherwise they are rounded to whole pixels, e.g. _AX
    // 3 at scale 1.6 gives 4.8, stored as 5.
    if (UIElement._UIscale != 1f)
    {
      this._AX = UnityEngine.Mathf.Round(UIElement._UIscale * this._AX);
      this._AY = UnityEngine.Mathf.Round(UIElement._UIscale * this._AY);
    }
    this._ScrollH1 = (UnityEngine.Texture)wwwManager.Load("UIRes", "sbar_h_l_96", wwwLoadType.Texture) as UnityEngine.Texture;
    this._ScrollH2 = (UnityEngine.Texture)wwwManager.Load("UIRes", "sbar_h_c_96", wwwLoadType.Texture) as UnityEngine.Texture;
    this._ScrollH3 = (UnityEngine.Texture)wwwManager.Load("UIRes", "sbar_h_r_96", wwwLoadType.Texture) as UnityEngine.Texture;
    this._ScrollV1 = (UnityEngine.Texture)wwwManager.Load("UIRes", "sbar_v_l_96", wwwLoadType.Texture) as UnityEngine.Texture;
    this._ScrollV2 = (UnityEngine.Texture)wwwManager.Load("UIRes", "sbar_v_c_96", wwwLoadType.Texture) as UnityEngine.Texture;
    this._ScrollV3 = (UnityEngine.Texture)wwwManager.Load("UIRes", "sbar_v_r_96", wwwLoadType.Texture) as UnityEngine.Texture;
    this.Init_ScrollBarBase();
    return;
  }

  public void ShowScrollBar()
  {
    // A value of 2 keeps the bar fully opaque for 0.25 s, then it fades over another 0.25 s.
    this._Alpha = 2f;
    return;
  }

  public void HideScrollBar()
  {
    // Zero hides the bar from the next draw until a scroll update or ShowScrollBar raises the
    // timer again.
    this._Alpha = 0f;
    return;
  }

  public void DrawScrollBar(bool Draw)
  {
    // Nothing is drawn or faded while the WinBase is missing or still has deferred draws pending.
    if (this._Btn == null || this._Btn._deferredDrawCount > 0)
    {
      return;
    }
    // Any scroll movement resets the fade to its maximum, so the bar reappears and stays solid for
    // 0.75 s after scrolling stops.
    if (this._Btn._IsScrollUpdate)
    {
      this._Alpha = 4f;
    }
    if (this._usingViewport && !this._Btn._RParentOMe)
    {
      UnityEngine.Rect rect = default(UnityEngine.Rect);
      this._Btn.SetCurPS(ref rect, this._Btn._PosSize);
      // Overlap test in viewport-local coordinates: left and top must lie before the viewport's
      // width and height, right and bottom edges at or past 0; e.g. with a viewport width of 300,
      // a rect at x 310 is skipped.
      if ((rect.x >= this._Btn._CurVP.width ? false : rect.y < this._Btn._CurVP.height) && (rect.x + rect.width < 0f ? false : rect.y + rect.height >= 0f))
      {
        // BeginArea and EndArea run even when Draw is false, so the Layout pass sees the same
        // GUILayout groups as the Repaint pass.
        UnityEngine.GUILayout.BeginArea(this._Btn._CurVP);
        if (Draw)
        {
          this.DrawButton(rect);
        }
        UnityEngine.GUILayout.EndArea();
      }
    }
    else
    {
      UnityEngine.Rect CurPS = default(UnityEngine.Rect);
      this._Btn.SetCurPS(ref CurPS, this._Btn._PosSize);
      if (Draw)
      {
        this.DrawButton(CurPS);
      }
    }
    return;
  }

  private void DrawButton(UnityEngine.Rect CurPS)
  {
    // Drawing alpha is the timer capped at 1, times _AlphaEx; e.g. _Alpha 4 with _AlphaEx 0.5
    // gives 0.5.
    float a = this._Alpha;
    if (a > 1f)
    {
      a = 1f;
    }
    a *= this._AlphaEx;
    // The fade only advances here, on calls where Draw was true, and stops at 0.
    this._Alpha -= gu._uiDeltaTime * 4f;
    if (this._Alpha <= 0f)
    {
      this._Alpha = 0f;
    }
    // The fade goes into this color's alpha, while DrawScrollV/H test only the WinBase's own color
    // alpha to decide whether to draw.
    gu._tmpC = this._Btn._CurColor;
    gu._tmpC.a *= a;
    if (this._Btn._UsingScrollH || this._Btn._UsingScrollV)
    {
      // Viewport mode passes the WinBase's _Viewport as the full extent and _CurVP as the drawing
      // area; otherwise GetActualPos and the computed CurPS are used.
      if (this._usingViewport)
      {
        if (this._Btn._UsingScrollH)
        {
          UnityEngine.Rect rectH = this.DrawScrollH(this._Btn._Viewport, this._Btn._CurVP, this._Btn._LimitScrollH, this._Btn._SmoothScrollH, this._ScrollH1, this._ScrollH2, this._ScrollH3, this._Btn._UsingScrollV, gu._tmpC);
          if (this._RectH2 != rectH)
          {
            this._RectH2 = rectH;
          }
        }
        if (this._Btn._UsingScrollV)
        {
          UnityEngine.Rect rect = this.DrawScrollV(this._Btn._Viewport, this._Btn._CurVP, this._Btn._LimitScrollV, this._Btn._SmoothScrollV, this._ScrollV1, this._ScrollV2, this._ScrollV3, this._Btn._UsingScrollH, gu._tmpC);
          if (this._RectV2 != rect)
          {
            this._RectV2 = rect;
          }
        }
      }
      else
      {
        UnityEngine.Rect actualPos = this._Btn.GetActualPos();
        if (this._Btn._UsingScrollH)
        {
          UnityEngine.Rect rectH = this.DrawScrollH(actualPos, CurPS, this._Btn._LimitScrollH, this._Btn._SmoothScrollH, this._ScrollH1, this._ScrollH2, this._ScrollH3, this._Btn._UsingScrollV, gu._tmpC);
          if (this._RectH2 != rectH)
          {
            this._RectH2 = rectH;
          }
        }
        if (this._Btn._UsingScrollV)
        {
          UnityEngine.Rect rect = this.DrawScrollV(actualPos, CurPS, this._Btn._LimitScrollV, this._Btn._SmoothScrollV, this._ScrollV1, this._ScrollV2, this._ScrollV3, this._Btn._UsingScrollH, gu._tmpC);
          if (this._RectV2 != rect)
          {
            this._RectV2 = rect;
          }
        }
      }
    }
    return;
  }

  /// <summary>
  /// Lays out the vertical bar along the right edge of vp: ovp's height and LimitScroll give the
  /// visible-to-total ratio, and CurScroll sets the position. Returns the body rectangle, or the
  /// zero rect when ratio reaches 1; if the body is too short to draw, the returned rect is vp
  /// moved into the bar's column.
  /// </summary>
  public UnityEngine.Rect DrawScrollV(UnityEngine.Rect ovp, UnityEngine.Rect vp, float LimitScroll, float CurScroll, UnityEngine.Texture Scroll1, UnityEngine.Texture Scroll2, UnityEngine.Texture Scroll3, bool CrossAxis, UnityEngine.Color color)
  {
    UnityEngine.Rect result = gu._rectZero;
    // Both rectangles lose _AY at top and bottom before any maths, insetting the track at each
    // end.
    vp.y += this._AY;
    vp.height -= this._AY * 2f;
    ovp.height -= this._AY * 2f;
    // Visible-to-total ratio; e.g. an ovp height of 200 with LimitScroll 300 gives 0.4, and
    // LimitScroll 0 gives exactly 1.
    float ratio = ovp.height / (LimitScroll + ovp.height);
    // Body length is the track scaled by ratio minus both cap heights: 200 - 300*0.4 = 80, and
    // caps of 10 and 10 leave 60; negative results become 0.
    float thumbLength = ovp.height - LimitScroll * ratio - ((float)Scroll1.height + (float)Scroll3.height);
    thumbLength = thumbLength <= 0f ? 0f : thumbLength;
    if (ratio >= 1f)
    {
      return result;
    }
    // CurScroll is negated and scaled, so with ratio 0.4 a scroll value of -150 moves the head
    // down by 60.
    float thumbOffset = -CurScroll * ratio;
    float headWidth = (float)Scroll1.width;
    float tailWidth = (float)Scroll3.width;
    float headHeight = (float)Scroll1.height;
    float tailHeight = (float)Scroll3.height;
    float crossGap = 0f;
    // When both axes are shown, the far end of this track is shortened by the cap lengths, leaving
    // that corner free.
    if (CrossAxis)
    {
      crossGap = (float)Scroll1.height + (float)Scroll3.height;
    }
    float scale = 1f;
    float alpha = this._Btn._CurColor.a;
    UnityEngine.Rect rect = vp;
    rect.width = (float)Scroll2.width;
    rect.x = vp.x + vp.width - rect.width + this._AX;
    // The body starts just below the head and never above vp.y plus the head height.
    if (ratio < 1f && thumbLength > 0f)
    {
      rect.y += thumbOffset * scale + headHeight;
      if (rect.y < vp.y + headHeight)
      {
        rect.y = vp.y + headHeight;
      }
      if (rect.y < vp.y + vp.height - tailHeight)
      {
        // Height runs to where the tail begins, equal to thumbLength when unclamped, then is
        // trimmed to end before the tail and crossGap.
        rect.height = vp.y + (thumbOffset + (float)Scroll1.height + thumbLength) * scale - rect.y;
        if (rect.y + rect.height > vp.y + vp.height - tailHeight - crossGap)
        {
          rect.height -= rect.y + rect.height - (vp.y + vp.height - tailHeight - crossGap);
        }
        if (rect.height > 0f && alpha > 0f)
        {
          gu.DrawTexture(Scroll2, rect, color, true, false);
        }
      }
    }
    // The result is taken before the caps are drawn, so it describes the body only.
    result = rect;
    if (alpha > 0f)
    {
      // Head top follows the offset, clamped between vp.y and the last spot that still leaves room
      // for head, tail and crossGap.
      rect.y = vp.y + thumbOffset * scale;
      if (rect.y < vp.y)
      {
        rect.y = vp.y;
      }
      if (rect.y > vp.y + vp.height - headHeight - tailHeight - crossGap)
      {
        rect.y = vp.y + vp.height - headHeight - tailHeight - crossGap;
      }
      rect.width = headWidth;
      rect.height = headHeight;
      gu.DrawTexture(Scroll1, rect, color, true, false);
      // Tail sits right after the body, clamped between the bottom of the head and the vp bottom
      // minus tail height and crossGap.
      rect.y = vp.y + (thumbOffset + (float)Scroll1.height + thumbLength) * scale;
      if (rect.y < vp.y + headHeight)
      {
        rect.y = vp.y + headHeight;
      }
      if (rect.y > vp.y + vp.height - tailHeight - crossGap)
      {
        rect.y = vp.y + vp.height - tailHeight - crossGap;
      }
      rect.width = tailWidth;
      rect.height = tailHeight;
      gu.DrawTexture(Scroll3, rect, color, true, false);
    }
    return result;
  }

  /// <summary>
  /// Horizontal counterpart of DrawScrollV, placed along the bottom edge of vp: x, width and _AX
  /// take the roles of y, height and _AY, and the body's height comes from the body texture.
  /// </summary>
  public UnityEngine.Rect DrawScrollH(UnityEngine.Rect ovp, UnityEngine.Rect vp, float LimitScroll, float CurScroll, UnityEngine.Texture Scroll1, UnityEngine.Texture Scroll2, UnityEngine.Texture Scroll3, bool CrossAxis, UnityEngine.Color color)
  {
    UnityEngine.Rect result = gu._rectZero;
    vp.x += this._AX;
    vp.width -= this._AX * 2f;
    ovp.width -= this._AX * 2f;
    // E.g. an ovp width of 400 with LimitScroll 100 gives 0.8, a track length of 320 before the
    // cap widths are taken off.
    float ratio = ovp.width / (LimitScroll + ovp.width);
    float thumbLength = ovp.width - LimitScroll * ratio - ((float)Scroll1.width + (float)Scroll3.width);
    thumbLength = thumbLength <= 0f ? 0f : thumbLength;
    if (ratio >= 1f)
    {
      return result;
    }
    float thumbOffset = -CurScroll * ratio;
    float headWidth = (float)Scroll1.width;
    float tailWidth = (float)Scroll3.width;
    float headHeight = (float)Scroll1.height;
    float tailHeight = (float)Scroll3.height;
    float crossGap = 0f;
    if (CrossAxis)
    {
      crossGap = (float)Scroll1.width + (float)Scroll3.width;
    }
    float scale = 1f;
    float alpha = this._Btn._CurColor.a;
    UnityEngine.Rect rect = vp;
    rect.height = (float)Scroll2.height;
    rect.y = vp.y + vp.height - rect.height + this._AY;
    if (ratio < 1f && thumbLength > 0f)
    {
      rect.x += thumbOffset * scale + headWidth;
      if (rect.x < vp.x + headWidth)
      {
        rect.x = vp.x + headWidth;
      }
      if (rect.x < vp.x + vp.width - tailWidth - crossGap)
      {
        rect.width = vp.x + (thumbOffset + (float)Scroll1.width + thumbLength) * scale - rect.x;
        if (rect.x + rect.width > vp.x + vp.width - tailWidth - crossGap)
        {
          rect.width -= rect.x + rect.width - (vp.x + vp.width - tailWidth - crossGap);
        }
        if (rect.width > 0f && alpha > 0f)
        {
          gu.DrawTexture(Scroll2, rect, color, true, false);
        }
      }
    }
    result = rect;
    if (alpha > 0f)
    {
      rect.x = vp.x + thumbOffset * scale;
      if (rect.x < vp.x)
      {
        rect.x = vp.x;
      }
      if (rect.x > vp.x + vp.width - headWidth - tailWidth - crossGap)
      {
        rect.x = vp.x + vp.width - headWidth - tailWidth - crossGap;
      }
      rect.width = headWidth;
      rect.height = headHeight;
      gu.DrawTexture(Scroll1, rect, color, true, false);
      rect.x = vp.x + (thumbOffset + (float)Scroll1.width + thumbLength) * scale;
      if (rect.x < vp.x + headWidth)
      {
        rect.x = vp.x + headWidth;
      }
      if (rect.x > vp.x + vp.width - tailWidth - crossGap)
      {
        rect.x = vp.x + vp.width - tailWidth - crossGap;
      }
      rect.width = tailWidth;
      rect.height = tailHeight;
      gu.DrawTexture(Scroll3, rect, color, true, false);
    }
    return result;
  }
}
