/*
 * Eight frame element kinds numbered 0 to 7, with None as 0.
 */
using UnityEngine;

public enum frameEleType{ None, Top, TopBG, Bottom, BottomBG, BGRatio, BGRatio2, BGRatioY };
