/// <summary>
/// Holds compile-time debug switches, a runtime FPS display flag, and base IDs for the shop item
/// categories.
/// </summary>
public class constDef {
  public const bool debugConnect = false;
  public const bool showDebugInfo = false;
  public static bool showFPS = false;
  // アイテム系
  public const int shop_cashID = 9400;    // 有料
  public const int shop_goldID = 9300;    // 無料
  public const int shop_coinID = 9000;      // 通常
  public const int shop_skillPointID = 7900;
}
