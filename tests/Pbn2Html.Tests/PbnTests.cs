/*
 * Checks the PBN reader and writer and the card-by-card Deal builder. Records and Deal objects
 * written by CreatePBN are read back by NactiPBN. A file is split into records at blank lines. The
 * Deal tag is placed seat by seat whichever seat it starts with. Each test writes to its own
 * temporary file or directory, so the tests share no files.
 */
using Pbn2Html.PBN;
using Pbn2Html.Utils;

namespace Pbn2Html.Tests;

public class PbnTests
{
    /// <summary>
    /// Four hands in PBN form, starting with the seat before the colon and going clockwise, each
    /// hand written as spades.hearts.diamonds.clubs.
    /// </summary>
    const string ExampleDeal = "N:AQJ4.A73.AQ74.85 973.J.J862.KT943 8652.K9642.93.AJ KT.QT85.KT5.Q762";

    [Fact]
    public void CreatePBN_writes_records_and_deals_that_NactiPBN_reads_back()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        // The same record is written twice, so a count of two shows both records came back.
        // Comparing the second record's ToString text checks the round trip in one assertion.
        var rec = new PBNrecord { Event = "Club Pairs", Site = "Prague", Date = "2026.12.05", Board = 3, West = "Novak", North = "Svoboda",
                                  East = "Dvorak", South = "Cerny", Dealer = "S", Vulnerable = "EW", Deal = ExampleDeal, Scoring = "MP",
                                  Declarer = "N", Contract = "6NT", Result = "13" };
        PBNrecord.CreatePBN([rec, rec], Path.Combine(dir, "records.pbn"));
        var read = PBNrecord.NactiPBN(Path.Combine(dir, "records.pbn"));
        Assert.Equal(2, read.Count);
        Assert.Equal(rec.ToString(), read[1].ToString());

        // A Deal for board 6 holding one card. The record read back takes dealer E and
        // vulnerability EW from the board number. Its deal string shows each empty hand as "-" and
        // East as ".A..", a single heart between the suit dots.
        var deal = new Deal(6);
        deal.AddCard(ePlayer.East, eSuit.Hearts, 'A');
        PBNrecord.CreatePBN([deal], Path.Combine(dir, "deals.pbn"));
        var back = Assert.Single(PBNrecord.NactiPBN(Path.Combine(dir, "deals.pbn")));
        Assert.Equal((6, "E", "EW", "N:- .A.. - -"), (back.Board, back.Dealer, back.Vulnerable, back.Deal));
        Assert.Equal("A", back.Cards(ePlayer.East, eSuit.Hearts));
    }

    [Fact]
    public void A_deal_is_built_card_by_card_and_completed()
    {
        var deal = new Deal(1);
        Assert.True(deal.AddCard(ePlayer.North, eSuit.Spades, 'a'));
        Assert.False(deal.AddCard(ePlayer.South, eSuit.Spades, 'A'));   // already dealt
        Assert.False(deal.AddCard(ePlayer.South, eSuit.Spades, 'x'));   // no card
        // '0' and '/' add the ten and the jack between them. The suit string then reads "AJT",
        // held in rank order rather than in the order of entry.
        Assert.True(deal.AddCard(ePlayer.North, eSuit.Spades, '0'));    // keypad characters
        Assert.True(deal.AddCard(ePlayer.North, eSuit.Spades, '/'));
        Assert.Equal("AJT", deal.Hands[ePlayer.North][eSuit.Spades]);
        Assert.True(deal.RemoveCard(ePlayer.North, eSuit.Spades, 'A'));
        Assert.False(deal.RemoveCard(ePlayer.North, eSuit.Spades, 'A'));
        // With only two cards dealt, no single hand can be filled out, so CompleteDeal returns
        // null.
        Assert.Null(deal.CompleteDeal());

        deal.Reset();
        Assert.True(deal.Hands[ePlayer.North].IsEmpty);
        // Every rank goes to three hands, North spades, East hearts and West clubs. That leaves
        // all thirteen diamonds for South, the one open hand that CompleteDeal fills and returns.
        foreach (char card in Deal.CardSequence)
        {
            deal.AddCard(ePlayer.North, eSuit.Spades, card);
            deal.AddCard(ePlayer.East, eSuit.Hearts, card);
            deal.AddCard(ePlayer.West, eSuit.Clubs, card);
        }
        Assert.False(deal.AddCard(ePlayer.North, eSuit.Diamonds, '2'));  // a full hand
        Assert.Equal(ePlayer.South, deal.CompleteDeal());
        Assert.Equal(Deal.CardSequence, deal.Hands[ePlayer.South][eSuit.Diamonds]);
        Assert.True(deal.DealIsFull);
    }

    [Fact]
    public void NactiPBN_splits_records_on_blank_lines()
    {
        string file = Path.GetTempFileName();
        // The block before the first blank line holds only a % comment and an unknown tag, and it
        // yields no record. "^S" is read as declarer S. Auction and Play lines after their tags
        // are collected as token lists, whichever of the two tags comes first.
        File.WriteAllLines(file, ["% [Board \"9\"]", "[Unknown \"tag\"]", "", "[Board \"1\"]", "[Declarer \"^S\"]", "[Play \"W\"]", "SA S2 S3 S4",
                                  "[Auction \"S\"]", "1NT Pass", "Pass Pass", "", "[Board \"2\"]", "[Auction \"E\"]", "Pass Pass Pass Pass", "[Play \"S\"]", "HA H2 H3 H4"]);
        var read = PBNrecord.NactiPBN(file);
        Assert.Equal(2, read.Count);
        Assert.Equal((1, "S"), (read[0].Board, read[0].Declarer));
        Assert.Equal(["1NT", "Pass", "Pass", "Pass"], read[0].Auction);
        Assert.Equal(["SA", "S2", "S3", "S4"], read[0].Play);
        Assert.Equal(2, read[1].Board);
        Assert.Equal(4, read[1].Auction.Count);
        Assert.Equal(["HA", "H2", "H3", "H4"], read[1].Play);
    }

    [Fact]
    public void A_deal_tag_may_start_with_any_seat()
    {
        // Starting at W, the first hand goes to West and the rest follow clockwise. North's spades
        // therefore come from the second hand.
        var rec = new PBNrecord { Deal = "W:KT.QT85.KT5.Q762 AQJ4.A73.AQ74.85 973.J.J862.KT943 8652.K9642.93.AJ" };
        Assert.Equal(("AQJ4", "J", "93", "Q762"), (rec.Cards(ePlayer.North, eSuit.Spades), rec.Cards(ePlayer.East, eSuit.Hearts),
                                                   rec.Cards(ePlayer.South, eSuit.Diamonds), rec.Cards(ePlayer.West, eSuit.Clubs)));
    }
}
