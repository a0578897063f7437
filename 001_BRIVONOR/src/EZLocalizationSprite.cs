/*
 * At play time, replaces this object's sprite material and animation frames with those of the
 * sprite set for the current language. The chosen source's texture is loaded on first use and its
 * material is assigned to this renderer and sprite mesh. Each of this sprite's states is then
 * rebuilt from a matching source state.
 */
using UnityEngine;
using BRIVONOR;

[AddComponentMenu("EZ GUI/Utility/EZ Localization Sprite")]
[System.Serializable()]
public class EZLocalizationSprite : IAutoSpriteBaseDoNotAwake
{
    public AutoSpriteBase ko;
    public AutoSpriteBase ja;
    public AutoSpriteBase en;
    protected override void DoAwake()
    {
        if (Application.isPlaying)
        {
            bool sprite_control = GetComponent<AutoSpriteControlBase>() != null;
            AutoSpriteBase sprite_base = GetComponent<AutoSpriteBase>();
            if (sprite_base == null)
            {
                Debug.LogError("ERROR: Not Sprite");
                return;
            }
            AutoSpriteBase lan_base = null;
            // Korean and Japanese fall back to en when their sprite is unset; any other language
            // leaves lan_base null and ends in the error below.
            switch (FT_Manager.Language)
            {
                case LocalizeType.English:
                    lan_base = en;
                    break;
                case LocalizeType.Korean:
                    lan_base = (ko != null) ? ko : en;
                    break;
                case LocalizeType.Japanese:
                    lan_base = (ja != null) ? ja : en;
                    break;
            }
            if (lan_base == null)
            {
                Debug.LogError("ERROR: Set sprite!!");
                return;
            }

            // The texture is loaded into the shared material only when it is empty, so later
            // objects using the same source reuse it.
            if (lan_base.gameObject.renderer.sharedMaterial.mainTexture == null)
            {
                lan_base.gameObject.renderer.sharedMaterial.mainTexture =
                    BytesImage.Load("_Localization/" + lan_base.gameObject.renderer.sharedMaterial.name);
            }
            sprite_base.gameObject.renderer.material = lan_base.gameObject.renderer.sharedMaterial;
            if (sprite_base.spriteMesh != null)
            {
                ((SpriteMesh)sprite_base.spriteMesh).material = lan_base.gameObject.renderer.sharedMaterial;
            }

            sprite_base.animations = new UVAnimation[sprite_base.States.Length];
            int index = 0;
            foreach (TextureAnim state in sprite_base.States)
            {
                string full_name = string.Empty;
                // Source states are looked up by this object's name joined to the state name,
                // ignoring case: an object named Title with state Normal matches Title_Normal.
                if (string.IsNullOrEmpty(name))
                {
                    full_name = state.name;
                }
                else
                {
                    full_name = name + "_" + state.name;
                }

                sprite_base.animations[index] = new UVAnimation();
                bool succeed = false;
                foreach (TextureAnim ko_state in lan_base.States)
                {
                    if (string.Compare(full_name, ko_state.name, true) == 0)
                    {
                        succeed = true;
                        sprite_base.animations[index].SetAnim(ko_state, index);
                        // The copied frames keep this sprite's own state name, so lookups by that
                        // name still work.
                        sprite_base.animations[index].name = state.name;
                        break;
                    }
                }

                // An unmatched state keeps an empty UVAnimation; the error is only logged on
                // objects without an AutoSpriteControlBase.
                if (!succeed && !sprite_control)
                {
                    Debug.LogError("ERROR: Can't find animation : " + full_name + " in " + lan_base.name);
                }
                ++index;
            }
        }
    }
}
