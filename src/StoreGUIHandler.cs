using UnityEngine;

/// <summary>
/// Store window of the HUD: buy button i buys _packQuantities[i] of the ticket _packTickets[i].
/// </summary>
public class StoreGUIHandler : MonoBehaviour {

	[SerializeField] private GameObject _storeWindow;
	[SerializeField] private Button[] _buyButtons;
	[SerializeField] private string[] _packTickets;
	[SerializeField] private int[] _packQuantities;

	private Market.TransactionHandler _onSuccess;
	private Market.TransactionHandler _onFail;

	void Start () {
		foreach ( Button button in _buyButtons )
			button.setClick (BuyClick);
	}

	public void setOnSuccess (Market.TransactionHandler handler) {
		_onSuccess = handler;
	}

	public void setOnFail (Market.TransactionHandler handler) {
		_onFail = handler;
	}

	public void openStore () {
		_storeWindow.SetActive (true);
	}

	public void closeStore () {
		_storeWindow.SetActive (false);
	}

	private void BuyClick (Button button, Vector3 pointer) {
		int pack = System.Array.IndexOf (_buyButtons, button);
		Market.TransactionIAP t = new Market.TransactionIAP (Market.Store.Instance.GetTicket (_packTickets[pack]), _packQuantities[pack], false);
		t.Success += _onSuccess;
		t.Fail += _onFail;
		Market.Store.Instance.Buy (t);
	}
}
