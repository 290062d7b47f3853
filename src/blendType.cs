/// <summary>
/// Four blend modes numbered 0 to 3, with None as 0.
/// </summary>
public enum blendType { None, Normal, Linear, CatmullRom };
