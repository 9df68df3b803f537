/*
 * Declares a callback-based billing contract: Init with a BillingService, check whether payment is
 * possible, list premium products, buy one, and Close; results and error strings arrive through
 * the passed callbacks.
 */
using Net.Galreto.Warbots;
using System;
using System.Collections.Generic;

namespace Net.Galreto.Warbots.Billing
{
	public interface IBillingHelper
	{
		void Init(BillingService service);

		void Close();

		void CanMakePayment(Action canMakePaymentCallback, Action<string> error);

		void GetProductList(Action<List<PremiumProduct>> doneCallback, Action<string> errorCallback);

		void BuyProduct(PremiumProduct product, Action<long> doneCallback, Action<string> errorCallback);
	}
}
