// Stand-in for the phone-card billing provider: every card is unpaid and no card can be bought, unless a test
// marks a card paid (MarkPaid) or stocks cards to sell (AddStock). Nothing in the server calls either.
using System.Collections.Generic;

namespace FishServer
{
    public class CardProvider
    {
        readonly Dictionary<string, int> paid = new Dictionary<string, int>();
        readonly List<string[]> stock = new List<string[]>();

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

        public void AddStock(string telcom, int value, string seri, string number)
        {
            lock (this)
            {
                stock.Add(new[] { telcom, value.ToString(), seri, number });
            }
        }

        // Buys a card of this carrier and value: its serial and number, or null when the provider has none.
        public string[] Buy(string telcom, int value)
        {
            lock (this)
            {
                string[] card = stock.Find(c => c[0] == telcom && c[1] == value.ToString());
                stock.Remove(card);
                return card == null ? null : new[] { card[2], card[3] };
            }
        }
    }
}
