/*
 * Grows each stacked sprite by a share of a fixed vertical gap and lets one chosen sprite take
 * whatever part of the gap the stack did not use. It then positions the stack edge to edge from
 * the top or bottom of the screen. All three passes run once in DoAwake, in that order, because
 * the positions depend on the final heights.
 */
using System;
using UnityEngine;

// EZ LAYOUT STACK
// Puts objects within a stack and then computes their screen locations so 
// that they are stacked on top of each other. Additional there's an option
// which adjusts the underlying EZSprite to fill a portion of the leftover
// space.
// Useful for building quick & dirty UI screens.

[AddComponentMenu("EZ GUI/Utility/EZ Layout")]
[Serializable]
public class EZLayout : UnityBehaviour
{
#region EditorProperties

    public StackType m_StackType = StackType.Top;
    public float stackPosition = 0;
    public LayoutStack[] m_Stacks;
    public SpriteRoot m_Adjust = null;

#endregion EditorProperties
    
    private bool m_awake = false;
    protected override void DoAwake()
    {
        // Heights are changed in place, so the flag keeps a second call from growing them again;
        // an empty stack returns without setting it.
        if (m_awake || m_Stacks.Length == 0)
            return;
        m_awake = true;

        float gap = Mathf.Round(EZAnchor.VGap * 2);

        // first pass, resize all sprites
        float delta = 0;
        foreach (LayoutStack stack in m_Stacks)
        {
            // Rounds the new height to an even number so its half, used for centring, stays whole:
            // height 100, gap 40 and resizePercent 0.25 give (100 + 10) * 0.5 = 55, so 110.
            float height = Mathf.Round((stack.obj.height + gap * stack.resizePercent) * 0.5f) * 2;
            delta += height - stack.obj.height;
            stack.obj.height = height;
        }
		
        // second pass, adjust sprite for unused space
        if (m_Adjust != null)
            m_Adjust.height = Mathf.Round(m_Adjust.height + gap - delta);
        
        float offset, dir;
        float scale = EZCamera.GetPerspectiveScale(transform.position.z);
        if (m_StackType == StackType.Top) {
            offset = ((Screen.height * 0.5f) - Mathf.Round(stackPosition * EZCamera.CameraScale)) * scale;
            dir = -1;
        }
        else {
            offset = -((Screen.height * 0.5f) + Mathf.Round(stackPosition * EZCamera.CameraScale)) * scale;
            dir = 1;
        }

        // third pass, position the sprites
        foreach (LayoutStack stack in m_Stacks)
        {
            Vector3 pos = stack.obj.gameObject.transform.position;
            pos.y = offset + stack.obj.height * 0.5f * dir;
            stack.obj.gameObject.transform.position = pos;
            offset += stack.obj.height * dir;
        }
    }
    
    public enum StackType
    {
        Top,
        Bottom,
    }

    [Serializable]
    public class LayoutStack
    {
        public SpriteRoot obj = null;
        public float resizePercent = 0;
    }
}
