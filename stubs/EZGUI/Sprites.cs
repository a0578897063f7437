// Stands in for the UI sprite library (EZ GUI): the animated sprites (SpriteBase, AutoSpriteBase,
// AutoSprite, PackedSprite), the still SimpleSprite, their frame animations (UVAnimation,
// TextureAnim, CSpriteFrame, SPRITE_FRAME) and the project's additions IsHalfTexture and
// IAutoSpriteBaseDoNotAwake. A sprite keeps the name and index of its current animation; a frame
// animation runs on the frame loop for frames / framerate seconds per cycle, then calls the
// sprite's anim-complete delegate.
using System;
using System.Collections.Generic;
using UnityEngine;

/// One frame of a TextureAnim: its area on the texture in UV space.
[Serializable]
public class CSpriteFrame
{
	public Rect uvs = new Rect(0f, 0f, 1f, 1f);

	public CSpriteFrame() { }
}

/// One frame of a UVAnimation.
public struct SPRITE_FRAME
{
	public Rect uvs;
}

/// An animation as set up on a sprite: a name and frames.
[Serializable]
public class TextureAnim
{
	public string name = "";
	public int loopCycles;
	public float framerate = 15f;
	public CSpriteFrame[] spriteFrames = new CSpriteFrame[0];

	public TextureAnim() { }
	public TextureAnim(string n) { name = n; }
}

/// The playable form of a TextureAnim.
[Serializable]
public class UVAnimation
{
	public string name = "";
	public int index;
	/// Times the animation repeats after the first run; -1 repeats forever.
	public int loopCycles;
	public float framerate = 15f;
	protected SPRITE_FRAME[] frames = new SPRITE_FRAME[0];

	public void SetAnim(TextureAnim anim, int idx)
	{
		name = anim.name;
		index = idx;
		loopCycles = anim.loopCycles;
		framerate = anim.framerate;
		frames = new SPRITE_FRAME[anim.spriteFrames.Length];
		for (int i = 0; i < frames.Length; i++)
			frames[i].uvs = anim.spriteFrames[i] != null ? anim.spriteFrames[i].uvs : new Rect(0f, 0f, 1f, 1f);
	}

	public int GetFrameCount() { return frames.Length; }

	public SPRITE_FRAME GetFrame(int i) { return frames[i]; }

	/// Seconds the animation runs (one frame at least); infinite when it loops forever.
	public float GetDuration()
	{
		if (loopCycles < 0) return float.PositiveInfinity;
		float fps = framerate > 0f ? framerate : 15f;
		return Mathf.Max(1, frames.Length) / fps * (loopCycles + 1);
	}
}

/// A sprite with frame animations.
public abstract class SpriteBase : SpriteRoot
{
	public delegate void AnimCompleteDelegate(SpriteBase sprite);

	[SerializeField] protected int curAnimIndex = -1;
	protected UVAnimation curAnim;
	protected bool animating;
	protected float animTime;
	protected AnimCompleteDelegate animCompleteDelegate;

	public int CurAnimIndex { get { return curAnimIndex; } }

	public UVAnimation GetCurAnim() { return curAnim; }

	public bool IsAnimating() { return animating; }

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del) { animCompleteDelegate = del; }

	protected abstract UVAnimation[] Animations { get; }

	public void PlayAnim(UVAnimation anim)
	{
		curAnim = anim;
		curAnimIndex = Array.IndexOf(Animations, anim);
		animTime = 0f;
		ShowFrame(0);
		animating = true;
		SpriteAnimationPump.Add(this);
	}

	public void PlayAnim(int index)
	{
		UVAnimation[] anims = Animations;
		if (index < 0 || index >= anims.Length || anims[index] == null)
		{
			// No animation for that index: only the index changes, and the animation counts as done.
			curAnimIndex = index;
			curAnim = null;
			animating = false;
			animCompleteDelegate?.Invoke(this);
			return;
		}
		PlayAnim(anims[index]);
	}

	public void PlayAnim(string name)
	{
		UVAnimation[] anims = Animations;
		for (int i = 0; i < anims.Length; i++)
			if (anims[i] != null && anims[i].name == name)
			{
				PlayAnim(anims[i]);
				return;
			}
		Debug.LogWarning("Animation \"" + name + "\" not found on " + this.name);
	}

	/// Plays the animation unless it is the one already playing.
	public void DoAnim(int index)
	{
		if (animating && curAnimIndex == index) return;
		PlayAnim(index);
	}

	public void StopAnim()
	{
		animating = false;
		SpriteAnimationPump.Remove(this);
	}

	/// Shows the still frame of a state (an animation index).
	public virtual void SetState(int index)
	{
		PlayAnim(index);
	}

	void ShowFrame(int frame)
	{
		if (curAnim == null || curAnim.GetFrameCount() == 0) return;
		m_uvRect = curAnim.GetFrame(Mathf.Clamp(frame, 0, curAnim.GetFrameCount() - 1)).uvs;
		UpdateUVs();
	}

	// Called by the pump each frame while animating.
	internal bool StepAnim(float dt)
	{
		if (!animating || curAnim == null) return false;
		animTime += dt;
		float duration = curAnim.GetDuration();
		int count = Mathf.Max(1, curAnim.GetFrameCount());
		float fps = curAnim.framerate > 0f ? curAnim.framerate : 15f;
		if (animTime < duration - 1e-5f)
		{
			ShowFrame((int)(animTime * fps) % count);
			return true;
		}
		ShowFrame(count - 1);
		animating = false;
		animCompleteDelegate?.Invoke(this);
		return false;
	}
}

/// A sprite whose animations are built from its States at wake-up.
public abstract class AutoSpriteBase : SpriteBase
{
	public UVAnimation[] animations = new UVAnimation[0];

	public abstract TextureAnim[] States { get; set; }

	protected override UVAnimation[] Animations { get { return animations ?? (animations = new UVAnimation[0]); } }

	protected override void DoAwake()
	{
		base.DoAwake();
		// An IAutoSpriteBaseDoNotAwake on the object supplies the animations itself.
		if (GetComponent<IAutoSpriteBaseDoNotAwake>() != null) return;
		BuildAnimations();
	}

	protected void BuildAnimations()
	{
		TextureAnim[] states = States ?? new TextureAnim[0];
		if (animations != null && animations.Length == states.Length && states.Length > 0 && animations[0] != null) return;
		animations = new UVAnimation[states.Length];
		for (int i = 0; i < states.Length; i++)
		{
			animations[i] = new UVAnimation();
			if (states[i] != null) animations[i].SetAnim(states[i], i);
		}
	}

	public override void Copy(SpriteRoot s)
	{
		base.Copy(s);
		if (s is AutoSpriteBase a)
		{
			States = a.States;
			animations = a.animations;
		}
	}
}

/// An animated sprite whose frames come from separate textures.
public class AutoSprite : AutoSpriteBase
{
	public TextureAnim[] textureAnimations = new TextureAnim[0];

	public override TextureAnim[] States
	{
		get { return textureAnimations; }
		set { textureAnimations = value; }
	}
}

/// An animated sprite whose frames lie on one texture.
public class PackedSprite : AutoSpriteBase
{
	public TextureAnim[] textureAnimations = new TextureAnim[0];

	public override TextureAnim[] States
	{
		get { return textureAnimations; }
		set { textureAnimations = value; }
	}
}

/// A still sprite.
public class SimpleSprite : SpriteRoot
{
	/// The texture is kept at half its size (project addition): the texture area in pixels maps
	/// onto twice as many texture pixels.
	public bool IsHalfTexture;

	public override void Setup(float w, float h, Vector2 lowerleftPixel, Vector2 pixeldimensions)
	{
		if (IsHalfTexture)
			base.Setup(w, h, lowerleftPixel * 0.5f, pixeldimensions * 0.5f);
		else
			base.Setup(w, h, lowerleftPixel, pixeldimensions);
	}

	public override void Copy(SpriteRoot s)
	{
		base.Copy(s);
		if (s is SimpleSprite ss) IsHalfTexture = ss.IsHalfTexture;
	}
}

/// Marks an object whose AutoSpriteBase must not build its animations at wake-up, because this
/// component gives it other ones (project addition: EZLocalizationSprite, EZSpriteCopy).
public abstract class IAutoSpriteBaseDoNotAwake : UnityBehaviour
{
}

/// Steps the playing frame animations on the frame loop.
internal class SpriteAnimationPump : MonoBehaviour
{
	static SpriteAnimationPump s_instance;
	readonly List<SpriteBase> m_sprites = new List<SpriteBase>();

	static SpriteAnimationPump Instance
	{
		get
		{
			if (s_instance == null)
			{
				var go = new GameObject("SpriteAnimationPump");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SpriteAnimationPump>();
			}
			return s_instance;
		}
	}

	internal static void Add(SpriteBase s)
	{
		if (!Instance.m_sprites.Contains(s)) Instance.m_sprites.Add(s);
	}

	internal static void Remove(SpriteBase s)
	{
		if (s_instance != null) s_instance.m_sprites.Remove(s);
	}

	void Update()
	{
		foreach (SpriteBase s in m_sprites.ToArray())
		{
			if (s == null) { m_sprites.Remove(s); continue; }
			if (!s.gameObject.activeInHierarchy) continue;
			if (!s.StepAnim(Time.deltaTime)) m_sprites.Remove(s);
		}
	}
}
