/*
 * Holds a user id and name; Initialize overwrites the field defaults with fixed values instead of
 * reading storage.
 */
using UnityEngine;
using UnityEngine.UI;


public class UserInfo
{
    /// <summary>
    /// 用户ID
    /// </summary>
    public int userId = 0;
    /// <summary>
    /// 用户名称
    /// </summary>
    public string userName = "0";

    public UserInfo ()
    {

    }

    public UserInfo Initialize ()
    {
        userId = 10086;
        userName = "测试玩家";
        return this;
    }
}
