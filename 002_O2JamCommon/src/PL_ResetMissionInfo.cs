/*
 * Plain data for a mission: reward value, type, image and description; per-instrument need counts
 * stored as bytes; an event flag and runtime; and a destination url, with _kr variants of the
 * description and url.
 */
using UnityEngine;

public class PL_ResetMissionInfo 
{
    public int reward_value;
    
    public eMissionType reward_type;
    
    public byte need_guitar;
    
    public byte need_keyboard;
    
    public byte need_drum;
    
    public byte need_mike;

    public bool is_event;

    public string guitar_image;

    public string keyboard_image;

    public string drum_image;

    public string mike_image;

    public string reward_image;

    public int event_runtime;

    public string reward_description;

    public string reward_description_kr;

    public string dest_url;

    public string dest_url_kr;
}
