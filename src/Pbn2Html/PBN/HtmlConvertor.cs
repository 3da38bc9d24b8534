/*
 * Turns a list of PBN records into one static HTML page: records are grouped by board number, each
 * group is sorted, its first record supplies the diagram of the four hands, and every record in
 * the group adds a results row. The page header carries CSS and a script that opens the Bridge
 * Base Online hand viewer in a popup, and each results row calls that script with a lin string
 * built from the record's cards, auction and play. All output goes through one StringBuilder, so
 * the pieces must be appended in order: page start, then per board the deal table and optional
 * results, then the page end.
 */
using System.Text;

namespace Pbn2Html.PBN
{
    using Utils;

    class HtmlConvertor
    {
        /// <summary>
        /// Added with Append rather than AppendFormat, so the braces in its script and CSS stay
        /// literal.
        /// </summary>
        static string htmlStart = @"<html>
<head>
	<title>Robot Tournament Results</title>
	<meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />

	<script> var pw=null; function hv_popuplin(movie){
var newurl = 'http://www.bridgebase.com/tools/handviewer.html?lin='+movie;
if( pw && (! pw.closed)) { pw.location = newurl; pw.focus(); return; }
var ar1x = 0.75; var aw = screen.width * 0.6; var ah = screen.height * 0.6;
if (aw * ar1x > ah) {aw = ah / ar1x;} else {ah = aw * ar1x;}
aw = Math.floor(aw); ah = Math.floor(ah);
var l = (screen.width - aw) / 2; var t = (screen.height - ah) / 2; var randomnumber=Math.floor(Math.random()*10000);
pw = window.open(newurl,'bboHVa1'+randomnumber,'toolbar=no, location=no, directories=no, status=no, menubar=no, scrollbars=no, resizable=yes, width='+ aw +  ', height=' + ah + ',left=' + l + ',top=' + t);
}	</script>

</head>
<body>
<style>
th { font-size: smaller; color: black;	font-family: sans-serif; white-space: nowrap; background-color: #c0ccee; }
tr.tourneyOdd {	background-color: #e0ffff }
tr.tourneyEven { background-color: #ffffe0 }
td { font-size: smaller; font-family: sans-serif; white-space: nowrap; height: 22px; }
td.nic { background-color: #ffffff }
div { margin: 3px; padding: 1px; text-align: center; float: left; }
.handnum { text-align: right }
.score { font-weight: bold; text-align: right }
.result { text-align: left; }
.pocetNA { color: Red;	font-weight: bold; }
.turnaj { background-color : MintCream; white-space: nowrap; font : bold smaller sans-serif; padding-top : 5px; border : 1px dotted Teal; }
table.body { border-right: #e0e0e0 thin dashed; border-top: #e0e0e0 thin dashed; margin-left: auto;	border-left: #e0e0e0 thin dashed;
	margin-right: auto;	border-bottom: #e0e0e0 thin dashed;	background-color: white; text-align: center; }
</style>
<div class=""turnaj"">";

        /// <summary>
        /// Placeholders: {0} row style, {1}-{4} North spades to clubs, {5}-{8} South, {9}-{12}
        /// West, {13}-{16} East, {17} board number and {18} vulnerability text; the rows place
        /// North at the top, West left, East right and South at the bottom. A literal brace added
        /// here would have to be doubled for AppendFormat.
        /// </summary>
        static string htmlDealStart =
@"<div><table class=""body"">
	<tr>
		<th colspan=""5"">Deal {17}</th>
	</tr>
	<tr class=""{0}""><td class=nic>Vul.:</td><td class=nic>&nbsp;&nbsp;</td><td class=result><span style=""color:black;"">&spades;</span> {1}</td><td class=nic>&nbsp;&nbsp;</td><td class=nic></td></tr>
	<tr class=""{0}""><td class=nic>{18}</td><td class=nic></td><td class=result><span style=""color:red;"">&hearts;</span> {2}</td><td class=nic></td><td class=nic></td></tr>
	<tr class=""{0}""><td class=nic></td><td class=nic></td><td class=result><span style=""color:red;"">&diams;</span> {3}</td><td class=nic></td><td class=nic></td></tr>
	<tr class=""{0}""><td class=result><span style=""color:black;"">&spades;</span> {9}</td><td class=nic></td><td class=result><span style=""color:black;"">&clubs;</span> {4}</td><td class=nic></td><td class=result><span style=""color:black;"">&spades;</span> {13}</td></tr>
	<tr class=""{0}""><td class=result><span style=""color:red;"">&hearts;</span> {10}</td><td class=nic></td><td class=nic></td><td class=nic></td><td class=result><span style=""color:red;"">&hearts;</span> {14}</td></tr>
	<tr class=""{0}""><td class=result><span style=""color:red;"">&diams;</span> {11}</td><td class=nic></td><td class=nic></td><td class=nic></td><td class=result><span style=""color:red;"">&diams;</span> {15}</td></tr>
	<tr class=""{0}""><td class=result><span style=""color:black;"">&clubs;</span> {12}</td><td class=nic></td><td class=result><span style=""color:black;"">&spades;</span> {5}</td><td class=nic></td><td class=result><span style=""color:black;"">&clubs;</span> {16}</td></tr>
	<tr class=""{0}""><td class=nic></td><td class=nic></td><td class=result><span style=""color:red;"">&hearts;</span> {6}</td><td class=nic></td><td class=nic></td></tr>
	<tr class=""{0}""><td class=nic></td><td class=nic></td><td class=result><span style=""color:red;"">&diams;</span> {7}</td><td class=nic></td><td class=nic></td></tr>
	<tr class=""{0}""><td class=nic></td><td class=nic></td><td class=result><span style=""color:black;"">&clubs;</span> {8}</td><td class=nic></td><td class=nic></td></tr>
	<table/>";

        static string htmlResultHeader =
@"<table class=""body"">
	<tr>
		<th>N&deg;</th>
		<th>N-S</th>
		<th>E-W</th>
		<th>Result</th>
		<th>Pts</th>
		<th>&nbsp;</th>
	</tr>";

        /// <summary>
        /// Placeholders: {0} row style, {1} rank within the board, {2} contract text, {3} score,
        /// {4} and {5} the NS and EW bid systems, which also fill the player names in the lin
        /// string, {6} cards in BBO form, {7} board number, {8} auction and {9} play.
        /// </summary>
        static string htmlResultRow =
@"<tr class=""{0}"">
		<td class=handnum>{1}</td>
		<td class=result>{4}</td>
		<td class=result>{5}</td>
		<td class=result>{2}</td>
		<td class=score>{3}</td>
		<td class=movie><a onclick=""javascript:hv_popuplin('pn|{4},{5},{4},{5}|st||md|{6}|rh||ah|Board {7}|sv|{8}|mb||mb||pg||pc|{9}|pg||');this.style.color='red';return false;"" href="""">Record</a></td>
	</tr>";

        static string htmlDealEnd = "</table></div>";

        static string htmlEnd = "</div></body></html>";

        public static string GenerateHtml(List<PBNrecord> deals)
        {
            // Collects records per board number so each board is printed once with all its results
            // together.
            Dictionary<int, List<PBNrecord>> group = new Dictionary<int, List<PBNrecord>>();
            foreach(PBNrecord rec in deals) 
            { 
                if (!group.ContainsKey(rec.Board))
                    group.Add(rec.Board, new List<PBNrecord>());
                
                group[rec.Board].Add(rec);
            }

            StringBuilder stb = new StringBuilder();
            stb.Append(htmlStart);

            foreach (var list in group.Values)
            {
                // The negated comparison orders by Body from highest to lowest, so list[0] has the
                // top value and the printed rank follows that order.
                list.Sort((t1, t2) => - t1.Body.CompareTo(t2.Body));

                // The diagram and the viewer's card string come from this first record only, and
                // every row of the board is shown with these cards.
                PBNrecord rec = list[0];
                // Even board numbers get tourneyEven and odd ones tourneyOdd, so neighbouring
                // boards alternate colours.
                string  rowStyle = (rec.Board % 2 == 0 ? "tourneyEven" : "tourneyOdd");
                string  movie = rec.BboCards();
                int     dealNr = rec.Board;
                
                stb.AppendFormat(htmlDealStart, rowStyle,
                    rec.Cards(ePlayer.North, eSuit.Spades), rec.Cards(ePlayer.North, eSuit.Hearts), rec.Cards(ePlayer.North, eSuit.Diamonds), rec.Cards(ePlayer.North, eSuit.Clubs),
                    rec.Cards(ePlayer.South, eSuit.Spades), rec.Cards(ePlayer.South, eSuit.Hearts), rec.Cards(ePlayer.South, eSuit.Diamonds), rec.Cards(ePlayer.South, eSuit.Clubs),
                    rec.Cards(ePlayer.West,  eSuit.Spades), rec.Cards(ePlayer.West,  eSuit.Hearts), rec.Cards(ePlayer.West,  eSuit.Diamonds), rec.Cards(ePlayer.West,  eSuit.Clubs),
                    rec.Cards(ePlayer.East,  eSuit.Spades), rec.Cards(ePlayer.East,  eSuit.Hearts), rec.Cards(ePlayer.East,  eSuit.Diamonds), rec.Cards(ePlayer.East,  eSuit.Clubs),
                    dealNr, rec.Vulnerable);

                // The results table is written only when the top record has a contract; if that
                // one is blank the board shows just its diagram, even when later records in the
                // group have contracts.
                if (!string.IsNullOrWhiteSpace(rec.Contract))
                {
                    stb.Append(htmlResultHeader);

                    // i starts at 1 so it can be printed directly as the rank.
                    for (int i = 1; i <= list.Count; i++)
                    {
                        rec = list[i - 1];

                        // The same movie and dealNr go into every row, while the auction and play
                        // come from each row's own record.
                        stb.AppendFormat(htmlResultRow, rowStyle, i, 
                                         rec.ContractHtml + rec.Declarer + rec.ResultX,
                                         rec.Body,
                                         rec.BidSystemNS,
                                         rec.BidSystemEW,
                                         movie, dealNr,
                                         rec.BboAuction(), rec.BboPlay());
                    }
                }
                // Closes the board's div whether or not a results table was written.
                stb.Append(htmlDealEnd);
            }

            stb.Append(htmlEnd);

            return stb.ToString();
        }
    }
}
