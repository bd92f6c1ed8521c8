/// <summary>
/// Real-money item: Buy passes itself to InAppPurchase.Purchase and returns WaitingForInApp, Pay
/// does nothing, and Price is kept as text.
/// </summary>
public class InAppItem : ItemPurchase
{
	public string id;
	public string playPhoneId;

	public string price;

	public override string Price
	{
		get
		{
			return price;
		}
		set
		{
			price = value;
		}
	}

	public Item parent;

	public Item Parent
	{
		get
		{
			return parent;
		}
	}

	public override Store.Status Buy()
	{
		InAppPurchase.Purchase(this);
		return Store.Status.WaitingForInApp;
	}

	public override void Pay()
	{

	}

}
