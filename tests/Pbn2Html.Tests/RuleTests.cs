/*
 * Checks the bridge rules behind the output. CalculateScore is tested against a table of
 * contracts. Vulnerability and dealer are checked over the 16-board cycle, along with the display
 * fields a PBNrecord derives. BboPlay's reordering of played cards so that each trick starts with
 * its leader is also covered.
 */
using Pbn2Html.PBN;
using Pbn2Html.Utils;

namespace Pbn2Html.Tests;

public class RuleTests
{
    [Theory]
    [InlineData(false, "2H", 9, 140)]       // part score and an overtrick
    [InlineData(true, "3NT", 9, 600)]       // vulnerable game
    [InlineData(false, "4S", 8, -100)]      // undertricks
    [InlineData(true, "4S", 8, -200)]
    [InlineData(false, "4SX", 9, -100)]     // doubled undertricks
    [InlineData(true, "4SX", 7, -800)]
    [InlineData(false, "2HX", 8, 470)]      // doubled into game
    [InlineData(true, "1CXX", 8, 630)]      // redoubled with an overtrick
    [InlineData(false, "6NT", 13, 1020)]    // slams
    [InlineData(false, "6SX", 12, 1210)]
    [InlineData(true, "7NT", 13, 2220)]
    [InlineData(false, "3NT", 14, 0)]       // no such trick count
    public void CalculateScore_follows_the_scoring_table(bool vulnerable, string contract, int tricks, int score)
    {
        // Example: "2HX" non-vulnerable with 8 tricks. The two doubled heart tricks give 2×30×2 =
        // 120, enough for game, so 300 game bonus and 50 for the double are added, making 470. A
        // count of 14 tricks is impossible and scores 0.
        Assert.Equal(score, BridgeUtil.CalculateScore(vulnerable, contract, tricks));
    }

    [Fact]
    public void Vulnerability_and_dealer_repeat_every_sixteen_boards()
    {
        string[] vulnerable = "None NS EW All NS EW All None EW All None NS All None NS EW".Split(' ');
        // The loop runs to board 17 so that the wrap back to board 1's None and North is checked
        // as well.
        for (int board = 1; board <= 17; board++)
        {
            Assert.Equal(vulnerable[(board - 1) % 16], new Deal(board).Vulnerable);
            Assert.Equal("NESW"[(board - 1) % 4], BridgeUtil.Dealership(board).ToString()[0]);
        }
        // Board 3 is EW vulnerable, so a West declarer is vulnerable.
        Assert.True(BridgeUtil.Vulnerability(3, "W"));
        Assert.False(BridgeUtil.Vulnerability(3, ""));      // no declarer counts as North
    }

    [Fact]
    public void Derived_fields_follow_contract_result_and_declarer()
    {
        // 4SX with 9 tricks is one down, giving ResultX "-1". ContractHtml draws the spade symbol
        // and a lower-case x. Board 4 is All vulnerable, so Body is the 200 of a doubled
        // vulnerable undertrick, shown positive with East declaring.
        var rec = new PBNrecord { Board = 4, Declarer = "E", Contract = "4SX", Result = "9" };
        Assert.Equal("-1", rec.ResultX);
        Assert.Equal("4<span style=\"color:black;\">&spades;</span>x", rec.ContractHtml);
        Assert.Equal(200, rec.Body);
        Assert.Equal(("+1", "3NT"), (new PBNrecord { Contract = "3NT", Result = "10" }.ResultX, new PBNrecord { Contract = "3NT" }.ContractHtml));

        // A passed-out board has no result, displays "pas" and scores 0.
        var pass = new PBNrecord { Contract = "Pass" };
        Assert.Equal(("", "pas", 0), (pass.ResultX, pass.ContractHtml, pass.Body));
    }

    [Fact]
    public void Each_trick_is_led_by_the_last_winner()
    {
        // Columns East, South, West, North: with spades trumps South's ruff wins and leads the diamonds.
        var rec = new PBNrecord { Contract = "4S", Play = ["H5", "S2", "HK", "H3", "D2", "DA", "D3", "D4"] };
        // In spades South's S2 ruff wins trick 1, so trick 2 starts with South's DA, then West,
        // North and East. In 3NT West's HK wins instead, so trick 2 starts with West's D3.
        Assert.Equal("H5|pc|S2|pc|HK|pc|H3|pc|DA|pc|D3|pc|D4|pc|D2", rec.BboPlay());
        rec.Contract = "3NT";
        Assert.Equal("H5|pc|S2|pc|HK|pc|H3|pc|D3|pc|D4|pc|D2|pc|DA", rec.BboPlay());
    }
}
