/*
 * Era config row with an id, a name and two integer lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class SysEraConfig {
    public int id;
    public string name;
    public List<int> daysSeconds;
    public List<int> sysDaysSeconds;
}
