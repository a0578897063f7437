/*
 * On Start, creates 1000 copies of m_sprite at random integer positions. X runs from -width to
 * width-1 and Y likewise for height, at z 10, and each copy gets a random Z rotation.
 */
using UnityEngine;

public class SpriteTest : MonoBehaviour
{
	public GameObject m_sprite;

	void Start()
	{
		for (int i = 0; i < 1000; i++)
		{
			CreateSprite();
		}
	}

	void CreateSprite()
	{
		int x = Random.Range(-Screen.width, Screen.width);
		int y = Random.Range(-Screen.height, Screen.height);
		float angle = Random.Range(0f, 359f);

		GameObject sprite = (GameObject)Instantiate(m_sprite);
		sprite.transform.position = new Vector3(x, y, 10f);
		sprite.transform.localEulerAngles = new Vector3(0f, 0f, angle);
	}
}
