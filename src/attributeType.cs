/*
 * Three attribute kinds: none is 0, bionic is 1 and mechanic is 2.
 */
using UnityEngine;

public enum attributeType { none = 0, bionic = 1, mechanic = 2 };
