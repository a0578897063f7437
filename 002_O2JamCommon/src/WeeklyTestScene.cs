/*
 * Test scene with four buttons, each of which fills a stamp result list with the same six-answer
 * pattern and shows it. The buttons pass 0 to 3 as the second argument and vary the reward. The
 * rewards are: none, one marked present with blank texts, none, and one marked absent with blank
 * texts.
 */
using UnityEngine;

public class WeeklyTestScene : MonoBehaviour
{
    public ResultStampList m_stampList = null;
    public RecipeList m_recipeList = null;

    // Use this for initialization
    void Start ()
    {
	}

    void OnGUI()
    {
        if (GUILayout.Button("Stamp 01"))
        {
            // Alternating answers, three false and three true.
            bool[] correct = {false, true, false, true, false, true};
            // default() yields a reward whose exist flag is false and whose strings are null,
            // unlike the blank strings the other buttons set.
            m_stampList.Init(correct, 0, default(ResultRewardPopup.RewardItemInfo), true);
            m_stampList.Show();
        }

		if (GUILayout.Button("Stamp 02"))
        {
            bool[] correct = { false, true, false, true, false, true };
            ResultRewardPopup.RewardItemInfo reward = new ResultRewardPopup.RewardItemInfo();
			reward.exist = true;

			reward.item_description = string.Empty;
			reward.item_image = string.Empty;
			reward.itemname = string.Empty;

            m_stampList.Init(correct, 1, reward, true);
            m_stampList.Show();
        }

		if (GUILayout.Button("Stamp 03"))
        {
            bool[] correct = { false, true, false, true, false, true };
            m_stampList.Init(correct, 2, default(ResultRewardPopup.RewardItemInfo), true);
            m_stampList.Show();
        }

		if (GUILayout.Button("Stamp 04"))
        {
            bool[] correct = { false, true, false, true, false, true };
            ResultRewardPopup.RewardItemInfo reward = new ResultRewardPopup.RewardItemInfo();
			reward.exist = false;

			reward.item_description = string.Empty;
			reward.item_image = string.Empty;
			reward.itemname = string.Empty;

            m_stampList.Init(correct, 3, reward, true);
            m_stampList.Show();
        }   
    }
}
