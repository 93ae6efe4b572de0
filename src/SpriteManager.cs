/*
 * Indexes inspector-assigned sprites by name for lookup. The table is built once, from Start or
 * lazily from the first GetSprite call. Null entries are skipped, and duplicate names log an error
 * and keep the first entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteManager : MonoBehaviour
{
	Dictionary<string, Sprite> mSpriteDic = new Dictionary<string, Sprite> ();

	public Sprite[] sprites;

	public static SpriteManager Instance {
		get {
			return GameManager.Instance.GetSpriteManager ();
		}
	}

	bool mIsInit = false;

	void Start ()
	{
		Init ();
	}

	void Init ()
	{
		if (mIsInit) {
			return;
		}
		mIsInit = true;

		ParsingDictionary ();
	}

	SpriteManager ParsingDictionary ()
	{
		for (int i = 0; i < sprites.Length; i++) {
			if (sprites [i] == null) {
				continue;
			}

			if (mSpriteDic.ContainsKey (sprites [i].name)) {
				Debug.LogError ("请勿重复添加相同的资源:" + sprites [i].name);
			} else {
				mSpriteDic.Add (sprites [i].name, sprites [i]);
			}
		}

		return this;
	}

	public Sprite GetSprite (string spriteName)
	{
		Init ();

		Sprite sprite = null;
		// An unknown name returns null rather than throwing.
		if (mSpriteDic.ContainsKey (spriteName)) {
			sprite = mSpriteDic [spriteName];
		}

		return sprite;
	}
}
