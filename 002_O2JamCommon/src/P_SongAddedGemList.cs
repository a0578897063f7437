/*
 * Record of a music index and grade with the gem and exp added.
 */
using UnityEngine;

public class P_SongAddedGemList 
{
    public int music_idx;
    public byte grade;
    public int added_gem;
    public int added_exp;
}
