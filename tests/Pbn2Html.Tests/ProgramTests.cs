/*
 * Runs the converter end to end. Settings.LoadParams reads the arguments and sets static paths and
 * flags. NactiPBN parses the source, and GenerateHtml's output is checked for board headings, hand
 * layout, sorted scores and the handviewer string. Arguments that must not start a conversion are
 * covered too.
 */
using System.Text.RegularExpressions;
using Pbn2Html.PBN;

namespace Pbn2Html.Tests;

// Every test that touches Settings' static state stays in this class: xunit runs classes in parallel.
public class ProgramTests
{
    [Fact]
    public void Converts_the_example_event_as_Main_does()
    {
        string pbn = Path.Combine(Directory.CreateTempSubdirectory().FullName, "event.pbn");
        // The example event is copied into a fresh directory, so the html written beside it cannot
        // collide with other runs.
        File.Copy("event.pbn", pbn);

        Assert.Empty(Settings.LoadParams([pbn]));
        Assert.True(Settings.ProcessEvent);
        List<PBNrecord> deals = PBNrecord.NactiPBN(Settings.SourceUrl);
        File.WriteAllText(Settings.OutputHtml, HtmlConvertor.GenerateHtml(deals));
        string html = File.ReadAllText(Path.ChangeExtension(pbn, "html"));

        Assert.Equal(9, deals.Count);
        foreach (var board in new[] { "Deal 1</th>", "Deal 2</th>", "Deal 3</th>", "Deal 4</th>" })
            Assert.Contains(board, html);
        // Board 1: North's spades on top, West's and East's spades beside North's clubs, South's clubs last.
        Assert.Contains("Vul.:</td><td class=nic>&nbsp;&nbsp;</td><td class=result><span style=\"color:black;\">&spades;</span> AQJ4</td>", html);
        Assert.Contains("&spades;</span> KT</td><td class=nic></td><td class=result><span style=\"color:black;\">&clubs;</span> 85</td><td class=nic></td><td class=result><span style=\"color:black;\">&spades;</span> 973</td>", html);
        Assert.Contains("&clubs;</span> AJ</td><td class=nic></td><td class=nic></td></tr>", html);
        // Every result's score, each board's best first.
        Assert.Equal(new[] { "420", "400", "-50", "600", "300", "1210", "1020", "0", "-90" },
                     Regex.Matches(html, "<td class=score>(.*?)</td>").Select(m => m.Groups[1].Value));
        // Board 1's handviewer string lists South, West and North from the example deal, leaving
        // East empty. It then gives the auction as mb tokens and the play as pc tokens.
        Assert.Contains("md|3S8652HK9642D93CAJ,SKTHQT85DKT5CQ762,SAQJ4HA73DAQ74C85,|rh||ah|Board 1|sv|o|mb|1NT|mb|p|mb|3NT|mb|p|mb|p|mb|p|mb||mb||pg||pc|CK|pc|CA|pc|CQ|pc|C8|pc|HK|", html);
    }

    [Fact]
    public void Without_a_file_with_records_nothing_is_converted()
    {
        // ProcessEvent is cleared first because an earlier test in this class may have left it
        // true. With no arguments the only message contains the version banner. A missing file
        // gives a not-found message, and neither case sets ProcessEvent.
        Settings.ProcessEvent = false;
        Assert.Contains("(version 1.00)", Assert.Single(Settings.LoadParams([])));
        Assert.Equal(new[] { "File 'missing.pbn' not found!" }, Settings.LoadParams(["missing.pbn"]));
        Assert.False(Settings.ProcessEvent);

        // A file that exists but holds no board is accepted by LoadParams, yet NactiPBN returns an
        // empty list for it.
        string empty = Path.GetTempFileName();
        File.WriteAllLines(empty, ["% PBN 2.1", "", "[Unknown \"tag\"]"]);
        Assert.Empty(Settings.LoadParams([empty]));
        Assert.Empty(PBNrecord.NactiPBN(Settings.SourceUrl));
    }
}
