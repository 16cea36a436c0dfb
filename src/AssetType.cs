/*
 * Enumerates asset categories; None is first, so a default-initialized AssetType is None.
 */
using UnityEngine;

public enum AssetType
{
    None,
    CardBack,
    CardFont,
    CardFrontPiece,
    CardStyle,
    Background,
    Other
}
