/*
 * Serves materials by name from a public array, either as the shared asset or as a fresh copy. The
 * array becomes a name-keyed dictionary once, on Start or on the first GetMaterial call, whichever
 * comes first, so lookups also work before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MateralManager : MonoBehaviour
{
    public Material[] source;
    private Dictionary<string, Material> mSourceDic = new Dictionary<string, Material>();
    private bool mIsInit = false;
    /// <summary>
    /// Resolved through GameManager, so it is null until LoadMaterals has run.
    /// </summary>
    public static MateralManager Instance
    {
        get
        {
            return GameManager.Instance.GetMateralManager();
        }
    }
    void Start()
    {
        Init();
    }
    void Init()
    {
        if (mIsInit)
        {
            return;
        }
        mIsInit = true;
        ParsingDictionary();
    }
    private MateralManager ParsingDictionary()
    {
        // Null slots are skipped. When two materials share a name, the first one is kept and the
        // second only logs an error.
        for (int i = 0; i < source.Length; i++)
        {
            if (source[i] == null)
            {
                continue;
            }
            if (mSourceDic.ContainsKey(source[i].name))
            {
                Debug.LogError("请勿重复添加相同的资源:" + source[i].name);
            }
            else
            {
                mSourceDic.Add(source[i].name, source[i]);
            }
        }
        return this;
    }
    private Material GetSource(string name)
    {
        Material material = null;
        if (mSourceDic.ContainsKey(name))
        {
            material = mSourceDic[name];
        }
        return material;
    }
    /// <summary>
    /// 通过名字获取Material
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isNew">是否新拷贝，False获取的参考资源unity自动加上(.. Instance)后缀;True获取的为可写入资源无后缀</param>
    /// <returns></returns>
    public Material GetMaterial(string name,bool isNew = true)
    {
        Init();
        if(!isNew)
        {
            return GetSource(name);
        }
        Material material = null;        
        // An unknown name gives null.
        Material source = GetSource(name);
        if (source != null)
        {
            // Each call makes a new copy, so changes to it reach neither the shared material nor
            // other copies.
            material = Material.Instantiate(source);
        }
        return material;
    }
}
