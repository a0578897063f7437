using UnityEngine;
using System.Collections.Generic;

// 제작 레시피 데이터 형식을 정의해 놓는다.
public struct RecipeData 
{
	public long m_nID;									// 제작ID	
	public string m_strName;							// 제작레시피명
	public List<ItemInfo> m_item;						// 제작재료
	public ItemInfo m_reward;							// 완성품
}
