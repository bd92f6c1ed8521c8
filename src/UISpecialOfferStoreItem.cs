/// <summary>
/// A store item whose Item property passes straight through to UIStoreItem.
/// </summary>
public class UISpecialOfferStoreItem : UIStoreItem
{
    public override Item Item {        
        get {
            return base.Item;
        }
        set {
            base.Item = value;
        }
    }
}
