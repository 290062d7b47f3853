/*
 * Three quality levels: mobileHQ is 0, mobile is 1 and HQ is 2.
 */
using UnityEngine;

public enum qualityLevel { mobileHQ = 0, mobile, HQ };
