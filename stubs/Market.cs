// Stand-in for the billing service: a plain stand-in, not the real one. Buy answers unpaid (Fail)
// unless a test sets Store.Paid; then it adds the quantity to the ticket and raises Success.
using System.Collections.Generic;
using UnityEngine;

namespace Market {

	public delegate void TransactionHandler (ITransaction t);

	public interface ITransaction {
	}

	public class Ticket {
		public string Id;
		public int Quantity { get; set; }
	}

	public class TransactionIAP : ITransaction {

		public event TransactionHandler Success;
		public event TransactionHandler Fail;

		public readonly Ticket Ticket;
		public readonly int Quantity;

		// The bool is kept for the callers' signature; the stand-in ignores it.
		public TransactionIAP (Ticket ticket, int quantity, bool flag) {
			Ticket = ticket;
			Quantity = quantity;
		}

		internal void finish (bool paid) {
			TransactionHandler handler = paid ? Success : Fail;
			if ( handler != null )
				handler (this);
		}
	}

	public class Store : MonoBehaviour {

		public static Store Instance { get; private set; }

		/// <summary>Test-only switch; nothing else makes a buy paid.</summary>
		public bool Paid;

		private Dictionary<string, Ticket> _tickets = new Dictionary<string, Ticket> ();

		void Awake () {
			if ( Instance != null ) {
				Destroy (gameObject);
				return;
			}
			Instance = this;
			DontDestroyOnLoad (gameObject);
		}

		public Ticket GetTicket (string id) {
			Ticket ticket;
			if ( !_tickets.TryGetValue (id, out ticket) ) {
				ticket = new Ticket { Id = id };
				_tickets[id] = ticket;
			}
			return ticket;
		}

		public void Buy (TransactionIAP t) {
			Debug.Log ("Market: buy " + t.Ticket.Id + " x" + t.Quantity + (Paid ? " paid" : " failed: unpaid"));
			if ( Paid )
				t.Ticket.Quantity += t.Quantity;
			t.finish (Paid);
		}
	}
}
