using UnityEngine;

public static class StoreHelper {

	public static Market.Ticket getExtraCatTicket () {
		return Market.Store.Instance.GetTicket ("ExtraCat");
	}

	public static Market.Ticket getFatsTicket () {
		return Market.Store.Instance.GetTicket ("Fats");
	}

	public static Market.Ticket getAirstrikeTicket () {
		return Market.Store.Instance.GetTicket ("Airstrike");
	}
}
