/*
 * Holds the packed sprite that shows an option button's text.
 */
using UnityEngine;

public class OptionButton : UnityBehaviour {

	public PackedSprite m_SpriteText;
}
