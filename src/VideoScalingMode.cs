/*
 * Lists the four ways video can be scaled to its display area.
 */
using UnityEngine;

public enum VideoScalingMode {
    Default,
    AspectFit,
    AspectFill,
    Fill,
}
