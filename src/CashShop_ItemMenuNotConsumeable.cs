/// <summary>
/// Shop entry subclass whose empty Awake adds no behaviour of its own.
/// </summary>
public class CashShop_ItemMenuNotConsumeable : CashShop_ItemMenu {

    private void Awake() {

    }
}
