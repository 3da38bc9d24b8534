/*
 * Holds one bridge board as four hands keyed by seat, built either empty from a board number or
 * from a record's deal string, and lets cards be added or removed one at a time. Deal passes each
 * added card through a normalising table and a duplicate check across all hands before Hand stores
 * it, and Hand keeps each suit string in CardSequence order. Dealer and vulnerability come from
 * BridgeUtil using only the board number. CompleteDeal relies on exactly three hands being full so
 * it can give every unplaced card to the fourth.
 */
namespace Pbn2Html.PBN
{
    using System.Collections.Generic;
    using System.Linq;
    using Utils;

    class Deal
    {
        public static string CardSequence = "AKQJT98765432";
        /// <summary>
        /// cardChars and cardMask are parallel: a character's position in cardChars picks its
        /// replacement in cardMask, so lowercase letters become capitals, '0' and '1' become 'T',
        /// '/' becomes 'J' and '+' becomes 'A'.
        /// </summary>
        static string cardChars = CardSequence + "akqjt01/*-+";
        static string cardMask  = CardSequence + "AKQJTTTJQKA";
            
        private int dealNr;
        public int DealNr { get {  return dealNr; } set { dealNr = value; } }
        public ePlayer Dealer { get { return BridgeUtil.Dealership(dealNr); } }
        public bool PlayerVul(ePlayer player) { return BridgeUtil.Vulnerability(dealNr, player); }
        public string Vulnerable { get { return !PlayerVul(ePlayer.North) ? ( !PlayerVul(ePlayer.West) ? "None" : "EW" ) : ( !PlayerVul(ePlayer.West) ? "NS" : "All" ); } }

        public Dictionary<ePlayer, Hand> Hands;

        /// <summary>
        /// Counts hands holding 13 or more cards; exactly three means CompleteDeal can fill the
        /// remaining one.
        /// </summary>
        public bool DealReadyToComplete { get { return Hands.Count(h => h.Value.IsFull) == 3; } }
        public bool DealIsFull { get { return Hands.Count(h => h.Value.IsFull) == 4; } }

        int PBNline;

        public Deal(int dealnr) 
        { 
            this.dealNr = dealnr;
            Hands = new Dictionary<ePlayer, Hand>();
            for (ePlayer player = ePlayer.North; player <= ePlayer.West; player++)
                Hands.Add(player, new Hand());
            // -1 marks a deal that was not read from a record line.
            PBNline = -1;
        }

        public Deal(PBNrecord rec) : this(rec.Board)
        {
            this.PBNline = rec.LineNr;
            string[] optDeal = rec.Deal.Substring(2).Split(' ');   // drop North: at front
            // Worked case: a deal string starting "E:" gives index 1 and first = 3, so North reads
            // optDeal[3], the fourth hand listed, and East reads optDeal[(1+3)%4] = optDeal[0].
            int first = 4 - "NESW".IndexOf(rec.Deal[0]);            // North = 4, East = 3, South = 2, West = 1

            for (ePlayer player = ePlayer.North; player <= ePlayer.West; player++)
                Hands[player] = new Hand(optDeal[((int)player + first) % 4]);  // Shift clockwise
        }

        public void Reset()
        {
            for (ePlayer player = ePlayer.North; player <= ePlayer.West; player++)
                Hands[player] = new Hand();
        }

        public bool AddCard(ePlayer player, eSuit suit, char card)
        {
            if (!cardChars.Contains(card))
                return false;

            // Normalising before the duplicate check means 't' and 'T' count as the same card.
            card = cardMask[cardChars.IndexOf(card)];
            foreach (var item in Hands.Values)
                if (item[suit].Contains(card))
                    return false;
            
            // Returns false when the card character is unknown, when any seat already holds it
            // (including this one), or when the target hand already has 13 cards.
            return Hands[player].AddCard(suit, card);
        }

        public bool RemoveCard(ePlayer player, eSuit suit, char card)
        {
            // The character is matched as given, without the cardMask mapping that AddCard
            // applies.
            return Hands[player].RemoveCard(suit, card);
        }

        public ePlayer? CompleteDeal()
        {
            if (!DealReadyToComplete)
                return null;
            
            ePlayer missing = ePlayer.North;

            // Stops inside the seat range because exactly three hands are full, so one seat is
            // always found.
            while (Hands[missing].IsFull)
                missing++;

            // Offers every card of every suit; AddCard refuses those already placed, so only the
            // missing cards land in the fourth hand.
            for (eSuit suit = eSuit.Spades; suit <= eSuit.Clubs; suit++)
                for (int i = 0; i < CardSequence.Length; i++)
                    AddCard(missing, suit, CardSequence[i]);

            return missing;
        }
    }

    /// <summary>
    /// Maps the four playing suits to strings of card characters; NoTrumps never gets a key.
    /// </summary>
    class Hand : Dictionary<eSuit, string>
    {
        private int cardsInHand { get { return this.Values.Sum( s => s.Length); } } 
        public bool IsFull { get { return cardsInHand >= 13; } }
        public bool IsEmpty { get { return cardsInHand == 0; } }

        public Hand()
        {
            this.Add(eSuit.Spades,string.Empty);
            this.Add(eSuit.Hearts,string.Empty);
            this.Add(eSuit.Diamonds, string.Empty);
            this.Add(eSuit.Clubs,    string.Empty);
        }

        public Hand(string hand) : this()
        {
            // "-" stands for an empty hand; any other string needs at least four dot-separated
            // parts in spades, hearts, diamonds, clubs order, or the indexing throws.
            if (hand != "-")
            {
                var cards = hand.Split('.');
                for (eSuit suit = eSuit.Spades; suit <= eSuit.Clubs; suit++) 
                    this[suit] = cards[(int)suit];
            }
        }

        public override string ToString()
        {
            // An empty hand prints as "-", the same form the string constructor accepts.
            return IsEmpty ? "-" : string.Join('.', Values);
        }

        public bool AddCard(eSuit suit, char card)
        {
            if (IsFull)
                return false;
            
            // Rebuilds the suit by scanning CardSequence, which sorts it high to low and drops a
            // repeated character: "KT" plus 'Q' becomes "KQT".
            string res = this[suit] + card;
            this[suit] = string.Empty;
            for (int i = 0; i < Deal.CardSequence.Length; i++)
                if (res.Contains(Deal.CardSequence[i]))
                    this[suit] += Deal.CardSequence[i];
            
            return true;
        }

        public bool RemoveCard(eSuit suit, char card)
        {
            int m = this[suit].IndexOf(card);
            if (m < 0)
                return false;
            this[suit] = this[suit].Remove(m, 1);
            return true;
        }
    }
}
