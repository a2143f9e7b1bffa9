// Stand-in for the phone-card billing provider: every card is unpaid, unless a test marks a card paid (MarkPaid),
// which nothing in the server calls; it has no cards to sell.
using System.Collections.Generic;

namespace FishServer
{
    public class CardProvider
    {
        readonly Dictionary<string, int> paid = new Dictionary<string, int>();

        public void MarkPaid(string seri, string number, int value)
        {
            lock (this)
            {
                paid[seri + "/" + number] = value;
            }
        }

        // The value a topped-up card pays (once), or 0 when the provider reports it unpaid.
        public int Charge(string typeCard, string seri, string number)
        {
            lock (this)
            {
                if (paid.Remove(seri + "/" + number, out int value))
                {
                    return value;
                }
                return 0;
            }
        }

        // Buys a card of this carrier and value: its serial and number, or null when the provider has none (always).
        public string[] Buy(string telcom, int value)
        {
            return null;
        }
    }
}
