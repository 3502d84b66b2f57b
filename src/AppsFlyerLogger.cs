/*
 * Sends AppsFlyer rich events for checkouts, purchases, runic spending, ad views, biome unlocks,
 * prestige, shares, tutorial completion and ratings. Each event carries a string-to-string
 * property dictionary. A public Log method called with wrapped left false calls itself again with
 * wrapped true inside ExecuteAFCall. Building the dictionary and the trackRichEvent call therefore
 * both run under one try/catch, and any exception just means the event is not sent. Passing
 * wrapped true directly skips that guard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security;

	public static class AppsFlyerLogger 
	{
		/// <summary>
		/// Event names passed to AppsFlyer.trackRichEvent; each Log method sends exactly one of
		/// them.
		/// </summary>
		private const string InitCheckout = "af_initiated_checkout";
		private const string Purchase = "af_purchase";
		private const string Spend = "af_spent_credits";
		private const string AdView = "af_content_view";
	    private const string BiomeUnlock = "af_level_achieved";
	    private const string Share = "af_share";
		private const string TutComplete = "af_tutorial_completion";
	    private const string HasRated = "af_rate";
		private const string Prestige = "af_prestige";


        /// <summary>
        /// Runs the action and discards any exception it throws, with nothing logged or rethrown,
        /// so the caller carries on as if the call had succeeded.
        /// </summary>
        public static void ExecuteAFCall(Action method)
        {
            try
            {
                method();
            }
            catch (Exception)
            {
                return;
            }
        }

		public static void LogInitCheckout(Struts.IAP iap, bool wrapped = false)
		{
            // On the first pass the method re-enters through ExecuteAFCall with wrapped true and
            // then returns, so the body below runs once, inside the try.
            if (!wrapped)
            {
                ExecuteAFCall(() => { LogInitCheckout(iap, true); } );
                return;
            }

			Dictionary<string, string> eventProps = new Dictionary<string, string>();
			// The price is the IAP's integer cost converted by Struts.PurchaseIntToFloat and then
			// turned into text; the currency is always USD.
			eventProps.Add("af_price", Struts.PurchaseIntToFloat(Struts.CostIntForIAP(iap)).ToString());
			eventProps.Add("af_content_type", iap.ToString());
			eventProps.Add("af_content_id", Struts.ProductIDforIAP(iap));
			eventProps.Add("af_currency", "USD");

			AppsFlyer.trackRichEvent(InitCheckout, eventProps);
		}


		public static void LogAFPurchase(Struts.IAP iap, bool wrapped = false)
		{
            if (!wrapped)
            {
                ExecuteAFCall(() => { LogAFPurchase(iap, true); } );
                return;
            }
			Dictionary<string, string> eventProps = new Dictionary<string, string>();
			// Same properties as LogInitCheckout, except the amount goes under af_revenue instead
			// of af_price.
			eventProps.Add("af_revenue", Struts.PurchaseIntToFloat(Struts.CostIntForIAP(iap)).ToString());
			eventProps.Add("af_content_type", iap.ToString());
			eventProps.Add("af_content_id", Struts.ProductIDforIAP(iap));
			eventProps.Add("af_currency", "USD");

			AppsFlyer.trackRichEvent(Purchase, eventProps);
		}

		public static void LogRunicSpent(float runicSpent, string item, bool wrapped = false)
		{
            if (!wrapped)
            {
                ExecuteAFCall(() => { LogRunicSpent(runicSpent, item, true); });
                return;
            }
			Dictionary<string, string> eventProps = new Dictionary<string, string>();
			// The spent amount goes under af_price with no currency key, unlike the two IAP
			// events.
			eventProps.Add("af_price", runicSpent.ToString());
			eventProps.Add("af_content_id", item);

			AppsFlyer.trackRichEvent(Spend, eventProps);
		}
		
		public static void LogAdComplete(bool dailyBonus, bool wrapped = false)
		{
            if (!wrapped)
            {
                ExecuteAFCall(() => { LogAdComplete(dailyBonus, true); });
                return;
            }
			Dictionary<string, string> eventProps = new Dictionary<string, string>();
			eventProps.Add("af_content_id", "ad");
			// The flag is sent as the bool's text, "True" or "False".
			eventProps.Add("af_content_type", dailyBonus.ToString());

			AppsFlyer.trackRichEvent(AdView, eventProps);
		}


		public static void LogBiomeUnlock(Struts.Biomes biome, int inventoryRunicValue, bool wrapped = false)
		{
            if (!wrapped)
            {
                ExecuteAFCall(() => { LogBiomeUnlock(biome, inventoryRunicValue, true); });
                return;
            }

			Dictionary<string, string> eventProps = new Dictionary<string, string>();
			eventProps.Add("af_content_type", "biome");
			eventProps.Add("af_content_id", biome.ToString());
			// af_level carries the enum's underlying number while af_content_id carries its name;
			// for example, a biome whose value is 3 sends "3".
			eventProps.Add("af_level", ((int)biome).ToString());
			// af_score is the preformatted text in GameData.picksPStext, sent unchanged;
			// LogPrestige sends the same value.
			eventProps.Add("af_score", GameData.picksPStext);
			eventProps.Add("af_quantity", inventoryRunicValue.ToString());

			AppsFlyer.trackRichEvent(BiomeUnlock, eventProps);
		}

		public static void LogPrestige(int prestigeLevel, int runicAwarded, bool wrapped = false)
		{
			if (!wrapped)
			{
				ExecuteAFCall(() => { LogPrestige(prestigeLevel, runicAwarded, true); });
				return;
			}

			Dictionary<string, string> eventProps = new Dictionary<string, string>();
			eventProps.Add("af_level", prestigeLevel.ToString());
			eventProps.Add("af_quantity", runicAwarded.ToString());
			eventProps.Add("af_score", GameData.picksPStext);

			AppsFlyer.trackRichEvent(Prestige, eventProps);
		}


		public static void LogShare(string source, bool wrapped = false)
		{
            if (!wrapped)
            {
                ExecuteAFCall(() => { LogShare(source, true); });
                return;
            }

			Dictionary<string, string> eventProps = new Dictionary<string, string>();
			// LogShare, LogTutorialComplete and LogRating each send only af_content_id, so only
			// the event name tells them apart.
			eventProps.Add("af_content_id", source);

			AppsFlyer.trackRichEvent(Share, eventProps);
		}

		public static void LogTutorialComplete(string source, bool wrapped = false)
		{
            if (!wrapped)
            {
                ExecuteAFCall(() => { LogTutorialComplete(source, true); });
                return;
            }

			Dictionary<string, string> eventProps = new Dictionary<string, string>();
			eventProps.Add("af_content_id", source);

			AppsFlyer.trackRichEvent(TutComplete, eventProps);
		}

		public static void LogRating(string status, bool wrapped = false)
		{
		    if (!wrapped)
		    {
		        ExecuteAFCall(() => { LogRating(status, true); });
		        return;
		    }

		    Dictionary<string, string> eventProps = new Dictionary<string, string>();
		    eventProps.Add("af_content_id", status);

		    AppsFlyer.trackRichEvent(HasRated, eventProps);
        }
	}
