/*
 * Enumerates three camera movement constraint values: Locked, LockedY and LockedX.
 */
using UnityEngine;

public enum CameraMovementConstraints
{
    Locked,
    LockedY,
    LockedX,
}
