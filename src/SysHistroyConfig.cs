/*
 * History config row: id, name, picture reference and description text.
 */
using UnityEngine;

public class SysHistroyConfig {
    public int id;
    public string name;
    public string picUrl;
    public string descript;
}
