// Stand-in for the Play Store billing service. It lists the products of a catalogue the host sets,
// with their price strings; every purchase is answered unpaid, and restoring finds nothing owned.
// Only a test's own call to MarkPaid may let one purchase through. Answers come a moment later, as
// from the store; while the store is offline nothing answers at all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PaymentPlayStore
{
	public sealed class Product
	{
		public string productId;
		public string price;
		public string currencyCode;

		public Product(string productId, string price, string currencyCode)
		{
			this.productId = productId;
			this.price = price;
			this.currencyCode = currencyCode;
		}
	}

	public enum PurchaseError
	{
		ItemUnavailable,
		Unpaid,
	}

	public static class PlayStore
	{
		const float AnswerDelay = 0.3f;
		static readonly List<Product> _catalogue = new List<Product>();
		static readonly HashSet<string> _paid = new HashSet<string>();
		static readonly HashSet<string> _owned = new HashSet<string>();

		static PlayStore() { Host.resetting += Forget; }

		static void Forget()
		{
			_catalogue.Clear();
			_paid.Clear();
			_owned.Clear();
			online = true;
		}

		// Host-facing: the products on sale.
		public static void SetCatalogue(params Product[] products)
		{
			_catalogue.Clear();
			_catalogue.AddRange(products);
		}

		// Host-facing: false makes the store silent, as when it cannot be reached.
		public static bool online { get; set; } = true;

		// For tests only: the next purchase of this product is paid.
		public static void MarkPaid(string productId) { _paid.Add(productId); }

		public static void QueryProducts(string[] productIds, Action<Product[]> onLoaded, Action<string> onFailed)
		{
			if (!online)
				return;
			Host.Schedule(AnswerDelay, () =>
			{
				if (_catalogue.Count == 0)
				{
					onFailed("The store is not available");
					return;
				}
				List<Product> found = _catalogue.FindAll(p => Array.IndexOf(productIds, p.productId) >= 0);
				onLoaded(found.ToArray());
			});
		}

		public static void Purchase(string productId, Action<string> onPurchased, Action<string, PurchaseError> onFailed)
		{
			if (!online)
				return;
			Host.Schedule(AnswerDelay, () =>
			{
				if (!_catalogue.Exists(p => p.productId == productId))
					onFailed(productId, PurchaseError.ItemUnavailable);
				else if (_paid.Remove(productId))
				{
					_owned.Add(productId);
					onPurchased(productId);
				}
				else
					onFailed(productId, PurchaseError.Unpaid);
			});
		}

		public static void RestorePurchases(Action<string[]> onRestored)
		{
			if (!online)
				return;
			string[] owned = new List<string>(_owned).ToArray();
			Host.Schedule(AnswerDelay, () => onRestored(owned));
		}
	}
}
