/*
 * Defines named arrays of sprites, audio clips or fonts that are filled in the inspector. A caller
 * finds a set by its Name and then picks one element by index.
 */
using UnityEngine;

[System.Serializable]
public abstract class NamedAsset {

	public string Name;

}

[System.Serializable]
public abstract class NamedImageAsset : NamedAsset
{
	public abstract Sprite GetImage (int index);
}

[System.Serializable]
public abstract class NamedSoundAsset : NamedAsset
{
	public abstract AudioClip GetAudioClip (int index);
}

[System.Serializable]
public abstract class NamedFontAsset : NamedAsset
{
	public abstract Font GetFont (int index);
}

/// <summary>
/// A class containing custom assets for the card back, etc. Good if you want to test different art for different tables.
/// </summary>
[System.Serializable]
public class NamedImageAssetSet : NamedImageAsset
{
	public Sprite[] Elements;

	public override Sprite GetImage(int index)
	{
		// An index at or past the end gives null instead of an element; for example, index 2 on a
		// two-element array returns null. The sound and font sets below use the same check.
		if (index >= Elements.Length)
			return null;
		return Elements [index];
	}
}

[System.Serializable]
public class NamedSoundAssetSet : NamedSoundAsset
{
	public AudioClip[] Elements;

	public override AudioClip GetAudioClip(int index)
	{
		if (index >= Elements.Length)
			return null;
		return Elements [index];
	}
}

[System.Serializable]
public class NamedFontAssetSet : NamedFontAsset
{
	public Font[] Elements;

	public override Font GetFont(int index)
	{
		if (index >= Elements.Length)
			return null;
		return Elements [index];
	}
}
