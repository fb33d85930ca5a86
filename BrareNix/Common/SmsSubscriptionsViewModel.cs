/*
 * Lists subscription names and flags whether the phone number is valid.
 */
using System.Collections.Generic;

namespace BrareNix.Common
{
	public class SmsSubscriptionsViewModel
	{
		public List<string> Subscriptions { get; set; }

		public bool ValidPhoneNumber { get; set; }
	}
}
