/*
 * Holds the play time and text of a single tip message.
 */
using UnityEngine;

public class TipInfo {
    public int playtime;
    public string msg;
}
