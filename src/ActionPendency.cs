/// <summary>
/// Pairs a reason an action cannot go ahead, taken from the nested Type enum, with an untyped value
/// giving its detail.
/// </summary>
public class ActionPendency
{
	public Type type;
	public object val;

	public enum Type {
		SoftCurrencyNotEnough,
		HardCurrencyNotEnough,
		EnergyNotEnough,
		FameNotEnough,
		LevelNotEnough,
		MaxLevelReached,
		StateNotSupported,
		SlotOcupied,
		BoosterAmountNotEnough,
		ApprovalRequired,
		ApprovalNotRequired,
		NotRegistered
	}

	public ActionPendency (Type type, object val){

		this.type = type;
		this.val = val;
	}

}
