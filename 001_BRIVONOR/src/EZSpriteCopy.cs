/*
 * At play time, gives the sprite on this object the material and animation states of the sprite
 * referenced by the sprite_base field. The local variable of the same name is the target;
 * this.sprite_base is the source.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Utility/EZ Sprite Copy")]
[System.Serializable()]
public class EZSpriteCopy : IAutoSpriteBaseDoNotAwake
{
    public AutoSpriteBase sprite_base;
    public TextAsset bytes_image;
    protected override void DoAwake()
    {
        if (Application.isPlaying)
        {
            AutoSpriteBase sprite_base = GetComponent<AutoSpriteBase>();
            if (sprite_base == null)
            {
                Debug.LogError("ERROR: Not Sprite");
                return;
            }

            // The source texture is loaded from bytes_image only if the shared material has none,
            // and both sprites then share that one material.
            if (this.sprite_base.gameObject.renderer.sharedMaterial.mainTexture == null)
            {
                this.sprite_base.gameObject.renderer.sharedMaterial.mainTexture =
                    BytesImage.Load(bytes_image);
            }
            sprite_base.gameObject.renderer.sharedMaterial = this.sprite_base.gameObject.renderer.sharedMaterial;
            if (sprite_base.spriteMesh != null)
            {
                ((SpriteMesh)sprite_base.spriteMesh).material = this.sprite_base.gameObject.renderer.sharedMaterial;
            }

            sprite_base.animations = new UVAnimation[this.sprite_base.States.Length];
            int index = 0;
            foreach (TextureAnim state in this.sprite_base.States)
            {
                // Each source state becomes a UVAnimation at the same index and keeps its name.
                sprite_base.animations[index] = new UVAnimation();
                sprite_base.animations[index].SetAnim(state, index);
                sprite_base.animations[index].name = state.name;
                ++index;
            }
        }
    }
}
