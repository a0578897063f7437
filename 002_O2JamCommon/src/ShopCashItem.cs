/// <summary>
/// Plain record of a product id, an item type, a float price and two integer fields.
/// </summary>
public class ShopCashItem 
{
	public string product_id;
	public ShopCashItemType type;
	public float price;
	public int data;
	public int event_data;
}
