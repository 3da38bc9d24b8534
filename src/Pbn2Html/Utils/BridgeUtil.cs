/*
 * Provides bridge rules that depend only on numbers: which seat deals a board, which side is
 * vulnerable, and the duplicate score of a contract. The private helpers turn a seat or suit
 * letter into an enum value and throw for any other character. The text overload of CalculateScore
 * parses a contract such as "4SX" with a trick count and passes level, suit, doubling and tricks
 * over or under the contract to the numeric overload, which does the arithmetic. Next on any enum
 * steps to the following value and wraps to the first.
 */
using System;

namespace Pbn2Html.Utils
{
    /*
     * Enumerations naming suits, doubling states and the four seats in North-East-South-West order.
     */
    public enum eSuit { Spades, Hearts, Diamonds, Clubs, NoTrumps }
    public enum eDouble { NotDoubled, Doubled, Redoubled }
    public enum ePlayer { North, East, South, West }

    public static class enumExt
    {
        public static T Next<T>(this T src) where T : Enum
        { 
            var arr = (T[]) Enum.GetValues(src.GetType());
            var j   = Array.IndexOf(arr, src) + 1;
            // Wraps after the last value: ePlayer.West.Next() gives North.
            return (arr.Length == j) ? arr[0] : arr[j];
        }
    }
    class BridgeUtil
    {
        static ePlayer string2player(char p)
        {
            switch (p)
            {
                case 'S': return ePlayer.South;
                case 'N': return ePlayer.North;
                case 'W': return ePlayer.West;
                case 'E': return ePlayer.East;
            }
            throw new Exception("Invalid player id");
        }

        static eSuit char2suit(char s)
        {
            switch (s)
            {
                case 'S': return eSuit.Spades;
                case 'H': return eSuit.Hearts;
                case 'D': return eSuit.Diamonds;
                case 'C': return eSuit.Clubs;
                case 'N': return eSuit.NoTrumps;
            }

            throw new Exception("Invalid suit id");
        }

        /// <summary>
        /// Appending "N" makes an empty string count as North; only the first character is read.
        /// </summary>
        public static bool Vulnerability(int dealNr, string player) { return Vulnerability(dealNr, string2player((player + "N")[0])); }
        public static bool Vulnerability(int dealNr, ePlayer player)
        {
            bool[] v = { false, false,  true,  true, false,  true,  true, false,  true,  true, false, false,  true, false, false,  true }; // WE
            bool[] n = { false,  true, false,  true,  true, false,  true, false, false,  true, false,  true,  true, false,  true, false }; // NS

            switch (player)
            {
                case ePlayer.North:
                // Boards repeat every 16: board 17 reads index 0 like board 1, while a board
                // number below 1 gives a negative index and throws.
                case ePlayer.South:  return n[(dealNr - 1) % 16];
                default:             return v[(dealNr - 1) % 16];
            }
        }

        /// <summary>
        /// Board 1 is dealt by North, 2 by East, 4 by West and 5 by North again.
        /// </summary>
        public static ePlayer Dealership(int dealNr) { return (ePlayer)((dealNr - 1) % 4); }

        public static int Points(eSuit suit)                { return suit == eSuit.Diamonds || suit == eSuit.Clubs ? 20 : 30; }
        /// <summary>
        /// No-trump adds 10 on top: 3NT gives 30*3+10 = 100.
        /// </summary>
        public static int Points(eSuit suit, int contract)  { return Points(suit) * contract + ((suit == eSuit.NoTrumps) ? 10 : 0); }

        public static int CalculateScore(bool vulnerable, string contract, int tricks)
        {
            int retzec = int.Parse(contract.Substring(0, 1));
            // "XX" is tested first because a redoubled contract also ends with "X".
            eDouble dbl = contract.EndsWith("XX") ? eDouble.Redoubled : (contract.EndsWith("X") ? eDouble.Doubled : eDouble.NotDoubled);
            // Passes tricks relative to the contract: "4SX" with 9 tricks gives level 4 and result
            // 9-4-6 = -1.
            return CalculateScore(vulnerable, retzec, char2suit(contract[1]), dbl, tricks - retzec - 6);
        }

        public static int CalculateScore(bool vulnerable, int count, eSuit suit, eDouble dbl, int result)
        {
            int score = 0;
            if (count > 0) 
            { 
                // Results impossible with 13 tricks score 0, as does a level of 0 or below.
                if (result > 7-count || result < -6-count) 
                    return 0;

                int[] prubehPlusy = {   50,  -100,  -300,   400,   100,   300,   800,  1300 };
                int[] prubehMinusy = { 100,  -200,  -500,   100,   200,   500,  1250,  2000 };
                int[] prubeh = vulnerable ? prubehMinusy : prubehPlusy;

                if (result < 0)
                {
                    if (dbl == eDouble.NotDoubled)
                        score = result * prubeh[0];
                    else
                        score = ((result < -2) ? result * 300 + prubeh[3] : prubeh[-result]) * (int)dbl;
                }
                else
                { 
                    // Trick value is doubled when doubled and multiplied by 4 when redoubled.
                    score = Points(suit, count) * (dbl == eDouble.NotDoubled ? 1 : 2 * (int)dbl);

                    // Worked case: 4S not vulnerable, undoubled, made exactly gives 120 trick
                    // points; 120 is not below 100, so prubeh[5] = 300 is added for 420. Levels 6
                    // and 7 take prubeh[6] or prubeh[7] instead, and doubled overtricks each earn
                    // prubeh[4] times the doubling factor.
                    score += ((count > 5) ? prubeh[count] : (score < 100) ? 50 : prubeh[5]) + (50 * (int)dbl) + (result * ((dbl == eDouble.NotDoubled) ? Points(suit) : prubeh[4] * (int)dbl));
                }                       // Contract + part score, game or slam + doubled bonus + extraTricks
            }

            return score;
        }
    }
}
