/*
 * Holds one recorded deal as public tag fields. It reads them from a text file, where tag lines in
 * square brackets fill the current record and a blank line closes it, and writes them back as tag
 * lines. Derived values (trick difference, HTML contract, score, hands) are computed from those
 * fields when read. Body and deal cache their result on first read, so later field changes are not
 * reflected. The Bbo methods turn the hands, Auction and Play into the delimited parameter strings
 * a web viewer reads.
 */
using System.Net;
using Pbn2Html.Utils;

namespace Pbn2Html.PBN
{
  internal class PBNrecord
  {
    public string Event;
    public string Site;
    //[Date "2015.12.16"]
    public string Date = "????.??.??";

    /// <summary>
    /// Cache for Body; null until the first read.
    /// </summary>
    private int? _body;
    //[Board " 12"]
    public int Board;

    public string West;
    public string North;
    public string East;
    public string South;
    //[Dealer "E"]
    public string Dealer;
    //[Vulnerable "E-O"]
    public string Vulnerable;
    //[Deal "W:.976.K963.652 85.AQ532.T4.T97 KQ42.J8.QJ.AQ84 AJT3.KT4.A82.KJ3"]
    public string Deal;
    //[Scoring "MP"]
    public string Scoring;
    //[Declarer "S"]
    public string Declarer;
    //[Contract "2NT"]
    public string Contract;
    //[Result "6"]
    public string Result;
    /// <summary>
    /// String equivalent of Result
    /// </summary>
    public string ResultX
    {
      get
      {
        int con = 0, res = 0;
        if (!string.IsNullOrEmpty(Contract) && !string.IsNullOrEmpty(Result)
           && int.TryParse(Contract.Substring(0, 1), out con)
           && int.TryParse(Result, out res))
        {
          // The contract's first digit plus six is the number of tricks needed; for Contract "2NT"
          // and Result "6", con is 8 and the answer is "-2", while Result "9" gives "+1".
          con += 6;
          if (res == con)
            return "=";
          else
            return (res > con ? "+" : "") + (res - con).ToString();
        }
        else
        {
          // Also reached for "Pass", whose first character does not parse as a digit.
          return string.Empty;
        }
      }
    }
    /// <summary>
    /// String equivalent of Contract with HTML formatted suits
    /// </summary>
    public string ContractHtml
    {
      get
      {
        // A passed-out board has no suit to format.
        if (Contract == "Pass") return "pas";
        string s = WebUtility.HtmlEncode(Contract.Replace("X", "x"));
        // Only the first suit letter found is replaced, spades checked first; "NT" holds none of
        // the four letters and comes back as encoded text, while "4SX" becomes 4, a black spade
        // symbol and x.
        if (s.Contains("S")) return s.Replace("S", "<span style=\"color:black;\">&spades;</span>");
        if (s.Contains("H")) return s.Replace("H", "<span style=\"color:red;\">&hearts;</span>");
        if (s.Contains("D")) return s.Replace("D", "<span style=\"color:red;\">&diams;</span>");
        if (s.Contains("C")) return s.Replace("C", "<span style=\"color:black;\">&clubs;</span>");
        return s;
      }
    }
    /// <summary>
    /// Reading always yields null; setting it writes Date in year.month.day form, or the
    /// question-mark placeholder when null.
    /// </summary>
    public DateTime? PbnDate { get { return null; } set { Date = value.HasValue ? value.Value.ToString("yyyy.MM.dd") : "????.??.??"; } }
    /// <summary>
    /// Zero-based index of the file line holding the Deal tag, set while reading.
    /// </summary>
    public int LineNr { get; private set; }
    public int Body
    {
      get
      {
        if (!_body.HasValue)
        {
          // A pass or missing contract scores zero.
          if (Contract == "Pass" || string.IsNullOrEmpty(Contract))
            _body = 0;
          else
          {
            // Result must be an integer here, since int.Parse throws otherwise; vulnerability is
            // looked up for the declarer on this board.
            _body = BridgeUtil.CalculateScore(BridgeUtil.Vulnerability(Board, Declarer), Contract, int.Parse(Result));
            // An East or West declarer flips the sign of the calculated score.
            if ("EW".Contains(Declarer))
              _body = -_body;
          }
        }
        return _body.Value;
      }
    }

    //[Auction "S"]
    public List<string> Auction;
    //[Play "E"]
    public List<string> Play;
    //[BidSystemNS "SEF"]
    public string BidSystemNS;
    //[BidSystemEW "SEF"]
    public string BidSystemEW;

    public Deal deal
    {
      get
      {
        // Built from this record on first access and reused afterwards.
        if (_deal == null)
          _deal = new Deal(this);
        return _deal;
      }
    }
    private Deal _deal;
    public string Cards(ePlayer player, eSuit suit)
    {
      // Hands is indexed by seat, then by suit.
      return deal.Hands[player][suit];
    }

    /// <summary>
    /// Set once any recognised tag is read; NactiPBN keeps only records where it is true.
    /// </summary>
    private bool filled;
    /// <summary>
    /// Ordered clubs up to spades, the reverse of eSuit's order, followed by a fifth marker.
    /// </summary>
    public static string[] SuitMarkers = ["♣", "♦", "♥", "♠", "ʘ"];

    /// <summary>
    /// Header lines CreatePBN writes before the records.
    /// </summary>
    static public string Version = @"% PBN 2.1";
    static public string Format = "% EXPORT";
    /// <summary>
    /// generate a BBO hand diagram request string for the deal
    /// </summary>
    /// <returns>url parameter string</returns>
    public string BboCards()
    {
      ePlayer player = ePlayer.South;
      // The leading digit cycles with the board number: boards 1, 2, 3, 4 give 3, 4, 1, 2, and
      // board 5 starts over at 3.
      string  cards = ((Board + 1) % 4 + 1).ToString();
      // Only three hands are written, starting with South and advancing with Next; each lists
      // spade, heart, diamond and club holdings behind their letters and ends with a comma.
      for (var _count = 0; _count < 3; _count++)
      {
        cards = cards + "S" + deal.Hands[player][eSuit.Spades] + "H" + deal.Hands[player][eSuit.Hearts] + "D" + deal.Hands[player][eSuit.Diamonds] + "C" + deal.Hands[player][eSuit.Clubs] + ",";
        player = player.Next();
      }
      return cards;
    }

    /// <summary>
    /// generate a BBO bidding diagram request string 
    /// </summary>
    /// <returns>url parameter string</returns>
    public string BboAuction()
    {
      // Both sides vulnerable gives "b", only North-South "n", only East-West "e", neither "o".
      string vul = BridgeUtil.Vulnerability(Board, ePlayer.North) ?
       (BridgeUtil.Vulnerability(Board, ePlayer.East) ? "b" : "n") : (BridgeUtil.Vulnerability(Board, ePlayer.East) ? "e" : "o");
      var l = Auction.Select(s => s == "Pass" ? "p" : s).ToList();
      l.Insert(0, vul);
      // With nobody vulnerable, an auction of 1NT, Pass gives "o|mb|1NT|mb|p"; other calls such
      // as X pass through unchanged.
      return String.Join("|mb|", l);
    }

    /// <summary>
    /// generate a BBO play data request string 
    /// </summary>
    /// <returns>url parameter string</returns>
    public string BboPlay()
    {
      List<string> l = new List<string>();
      // The second contract character is the trump letter; in "2NT" it is N, which matches no
      // card suit, so no card ever trumps.
      char trump = Contract[1];
      // Play holds four cards per trick in fixed seat columns, not in play order; i is the start
      // of the current group and offset the column of its leader, so the first trick is led from
      // column zero.
      int i = 0, offset = 0;
      while (i + offset < Play.Count)
      {
        var card = Play[i + offset];
        int win = offset;
        l.Add(card);
        for (var x = 1; x < 4; x++)
        {
          // Walking columns from the leader and wrapping past the fourth gives the cards in the
          // order they were played.
          int player = (offset + x) % 4;
          // A short final group ends the trick early.
          if (i + player >= Play.Count)
            break;
          string card2 = Play[i + player];
          l.Add(card2);
          // A card beats the current winner by following its suit with a higher rank, or by
          // being a trump when the winner is not; with spades trumps, H5, HK, S2, H3 leaves S2
          // winning in column 2.
          if (card2[0] == card[0])
          {
            if ("23456789TJQKA".IndexOf(card2[1]) > "23456789TJQKA".IndexOf(card[1]))
            {
              card = card2;
              win = player;
            }
          }
          else
          {
            if (card2[0] == trump)
            {
              card = card2;
              win = player;
            }
          }
        }
        // The winner's column leads the next group, and the loop stops once that leader's card
        // lies beyond the list.
        offset = win;
        i = i + 4;
      }
      return string.Join("|pc|", l);
    }

    /// <summary>
    /// Initialize a new instance
    /// </summary>
    public PBNrecord()
    {
      // Every string starts empty rather than null, so the derived properties and ToString work on
      // a fresh record.
      Event = Site = West = North = East = South = Dealer = Vulnerable = Deal = Scoring = Declarer = Contract = Result = BidSystemEW = BidSystemNS = string.Empty;
      Auction = new List<string>();
      Play = new List<string>();
      // Through the setter this puts the placeholder into Date.
      PbnDate = null;
      Board = 0;
      filled = false;
    }

    /// <summary>
    /// read a PBN file
    /// </summary>
    /// <param name="url">file URL</param>
    /// <returns>the deals read</returns>
    public static List<PBNrecord> NactiPBN(string url)
    {
      List<PBNrecord> pbns = new List<PBNrecord>();
      PBNrecord act = new PBNrecord();
      var bnb = File.ReadAllLines(url);
      for (var i = 0; i < bnb.Length; i++)
      {
        string l = bnb[i];
        // Lines starting with % are skipped.
        if (!l.StartsWith("%"))
        {
          // A blank line closes the current record, which is kept only if some recognised tag
          // filled it.
          if (string.IsNullOrWhiteSpace(l))
          {
            if (act.filled)
              pbns.Add(act);
            act = new PBNrecord();
          }
          else if (l.StartsWith("["))
          {
            // Tag lines without a quote are ignored.
            var ix = l.IndexOf("\"");
            if (ix != -1)
            {
              // The key runs from after the opening bracket to the first quote.
              var key = l.Substring(1, ix - 1).Trim();
              var value = l.Substring(ix + 1);
              // The last two characters, closing quote and bracket, are dropped; for [Board "
              // 12"] the key is Board and the value " 12", which TryParse reads as 12.
              value = value.Substring(0, value.Length - 2);
              switch (key)
              {
                case "Event":
                  act.Event = value;
                  break;
                case "Site":
                  act.Site = value;
                  break;
                case "Date":
                  act.Date = value;
                  break;
                case "Board":
                  // An unparseable board number leaves Board at 0.
                  int.TryParse(value, out act.Board);
                  break;
                case "West":
                  act.West = value;
                  break;
                case "North":
                  act.North = value;
                  break;
                case "East":
                  act.East = value;
                  break;
                case "South":
                  act.South = value;
                  break;
                case "Dealer":
                  act.Dealer = value;
                  break;
                case "Vulnerable":
                  act.Vulnerable = value;
                  break;
                case "Deal":
                  act.Deal = value;
                  act.LineNr = i;
                  break;
                case "Scoring":
                  act.Scoring = value;
                  break;
                case "Declarer":
                  // A leading ^ on the declarer is stripped.
                  act.Declarer = value.TrimStart('^');
                  break;
                case "Contract":
                  act.Contract = value;
                  break;
                case "Result":
                  act.Result = value;
                  break;
                case "Auction":
                  // The tag's own value is discarded; every following line up to the next one
                  // starting with [ or the blank line that closes the record is split on spaces
                  // and its non-blank tokens appended.
                  var auctionEnd = i + 1;
                  while (auctionEnd < bnb.Length && !bnb[auctionEnd].StartsWith("[") && !string.IsNullOrWhiteSpace(bnb[auctionEnd]))
                    auctionEnd++;
                  for (ix = i + 1; ix < auctionEnd; ix++)
                  {
                    act.Auction.AddRange(bnb[ix].Split(' ').Where(s => !string.IsNullOrWhiteSpace(s)));
                  }
                  // Setting i just before the next tag or blank line lets the loop's increment
                  // land on it.
                  i = auctionEnd - 1;
                  break;
                case "Play":
                  var playEnd = i + 1;
                  while (playEnd < bnb.Length && !bnb[playEnd].StartsWith("[") && !string.IsNullOrWhiteSpace(bnb[playEnd]))
                    playEnd++;
                  for (ix = i + 1; ix < playEnd; ix++)
                  {
                    act.Play.AddRange(bnb[ix].Split(' ').Where(s => !string.IsNullOrWhiteSpace(s)));
                  }
                  i = playEnd - 1;
                  break;
                case "BidSystemNS":
                  act.BidSystemNS = value;
                  break;
                case "BidSystemEW":
                  act.BidSystemEW = value;
                  break;
                default:
                  // Unknown tags continue the outer loop and skip the filled flag below, so a
                  // record made only of them is dropped.
                  continue;
              }
              act.filled = true;
            }
          }
        }
      }
      // The last record needs no trailing blank line to be kept.
      if (act.filled)
        pbns.Add(act);
      return pbns;
    }

    /// <summary>
    /// Save a PBN file
    /// </summary>
    /// <param name="records">list of deals</param>
    /// <param name="url">file URL</param>
    /// <returns>success</returns>
    public static bool CreatePBN(List<PBNrecord> records, string url)
    {
      StreamWriter w = File.CreateText(url);
      w.WriteLine(Version);
      w.WriteLine(Format);
      foreach (var r in records)
      {
        // Each record's text ends in a line break and WriteLine adds another, so a blank line
        // follows every record, which is what NactiPBN splits on.
        w.WriteLine(r);
      }
      w.Close();
      // Returns true whenever it finishes; failures surface as exceptions.
      return true;
    }
    public override string ToString()
    {
      // Only these fifteen tags are written; Auction, Play and the bidding systems are not, and
      // Board appears as a plain number.
      return string.Format(
        "[Event \"{0}\"]\r\n[Site \"{1}\"]\r\n[Date \"{2}\"]\r\n[Board \"{3}\"]\r\n[West \"{4}\"]\r\n" +
        "[North \"{5}\"]\r\n[East \"{6}\"]\r\n[South \"{7}\"]\r\n[Dealer \"{8}\"]\r\n[Vulnerable \"{9}\"]\r\n" +
        "[Deal \"{10}\"]\r\n[Scoring \"{11}\"]\r\n[Declarer \"{12}\"]\r\n[Contract \"{13}\"]\r\n[Result \"{14}\"]\r\n",
        Event, Site, Date, Board, West, North, East, South, Dealer, Vulnerable, Deal, Scoring, Declarer, Contract, Result);
    }
    public static bool CreatePBN(List<Deal> deals, string url)
    {
      return CreatePBN(deals.ConvertAll(DealToPBN), url);
    }
    private static PBNrecord DealToPBN(Deal deal)
    {
      // Only board, dealer, vulnerability and hands are set, other fields keeping their empty
      // defaults; Dealer keeps the first character of its text, and Deal is N: followed by the
      // hands' texts joined by spaces, in the order Hands enumerates them.
      return new PBNrecord()
      {
        Board = deal.DealNr,
        Dealer = deal.Dealer.ToString().Substring(0, 1),
        Vulnerable = deal.Vulnerable,
        Deal = "N:" + string.Join(" ", deal.Hands.Select(x => x.Value.ToString()))
      };
    }
  }
}
