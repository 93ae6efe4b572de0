/*
 * Indexes the prefabs and models assigned in the inspector by object name; GameManager supplies
 * the shared instance. Init builds both tables once, from Start or from the first GetPrefab call,
 * whichever comes first. Null entries are skipped, and a repeated name logs an error and keeps the
 * first entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManager : MonoBehaviour
{
	Dictionary<string, GameObject> mPrefabDic = new Dictionary<string, GameObject> ();
	Dictionary<string, GameObject> mModelDic = new Dictionary<string, GameObject> ();

	public GameObject[] prefabs;
	public GameObject[] models;

	public static PrefabManager Instance {
		get {
			return GameManager.Instance.GetPrefabManager ();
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
		ParsingDictionaryModel ();
	}

	PrefabManager ParsingDictionary ()
	{
		for (int i = 0; i < prefabs.Length; i++) {
			if (prefabs [i] == null) {
				continue;
			}

			if (mPrefabDic.ContainsKey (prefabs [i].name)) {
				Debug.LogError ("请勿使用重复的对象名称:" + prefabs [i].name);
			} else {
				mPrefabDic.Add (prefabs [i].name, prefabs [i]);
			}
		}

		return this;
	}

	void ParsingDictionaryModel ()
	{
		for (int i = 0; i < models.Length; i++) {
			if (models [i] == null) {
				continue;
			}

			if (mModelDic.ContainsKey (models [i].name)) {
				Debug.LogError ("请勿使用重复的对象名称:" + models [i].name);
			} else {
				mModelDic.Add (models [i].name, models [i]);
			}
		}
	}

	public GameObject GetPrefab (PrefabName prefabName)
	{
		Init ();

		// 加载对象
		GameObject prefab = null;
        // The enum member's name is the key, so it has to match the prefab's object name exactly;
        // an unknown name returns null.
        string key = prefabName.ToString();
        if (mPrefabDic.ContainsKey (key)) {
			prefab = mPrefabDic [key];
		}

		return prefab;
	}

	public GameObject GetPrefab (string prefabName)
	{
		Init ();

		// 加载对象
		GameObject prefab = null;
		if (mPrefabDic.ContainsKey (prefabName)) {
			prefab = mPrefabDic [prefabName];
		}

		return prefab;
	}

    public GameObject GetModel(string modelName)
    {
        // This reads the table directly without calling Init, so a name not in the table throws
        // KeyNotFoundException.
        return mModelDic[modelName];
    }
}
