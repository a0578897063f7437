using UnityEngine;

/// <summary>
/// Reward entry for a mission; the flag lets the client know whether this reward has already been
/// handed out.
/// </summary>
public class DropInfo  {

    public eMissionType itemType;       //보상 종류
    public bool        is_Used;         //보상이 이미 지급되었는지.
    public int         item_value;      //보상 가격
    public string      item_image;      //보상 이미지
}
