/*
 * Plain record of a product's id, name, level byte, type, price and integer property list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopGameMoney 
{
	public string product_id;
	public string product_name;
	public byte visiable_level;
	public ShopGameMoneyType type;
	public int price;
	public List<int> property;
}
