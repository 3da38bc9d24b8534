using System.Reflection;

namespace Pbn2Html;

///<summary> This class keeps settings from program arguments. </summary>
public static class Settings
{
    /// <summary> Reads URLs and help from command line arguments. </summary>
    /// <returns> If help was required returns help text. Otherwise returns an empty enumerable. </returns>
    public static IEnumerable<string> LoadParams(string[] args)
    {
        if (args.Length == 0)
            return [PrintHelp];

        SourceUrl = args[0];
        if (!File.Exists(SourceUrl))
            return ["File '" + SourceUrl + "' not found!"];

        ProcessEvent = true;
        return [];
    }

    /// <summary> Name of source file without directory path. </summary>
    public static string SourceFileName { get { return Path.GetFileNameWithoutExtension(SourceUrl); } }

    /// <summary> True when the event should be processes, false if the user needs a help. </summary>
    public static bool ProcessEvent { get; set; } = false;

    /// <summary> Url of the source file. </summary>
    public static string SourceUrl { get; private set; } = "";

    /// <summary> Output file name. </summary>
    public static string OutputHtml { get { return Path.ChangeExtension(SourceUrl, "html"); } }


    #region Private parts

    public static string PrintHelp 
    {
        get 
        {
            var ver = Assembly.GetExecutingAssembly().GetName().Version;
            return
                $@"Converts a PBN file from into a html page (version {ver.Major}.{ver.Minor:00})

Pbn2Html [PBN file url]

   [PBN file url]   File containing the bridge event in PBN format, 
                         text output is stored into [event file url].html file
";
        }
    }

    public const string HtmlStartMask =
@"<table class=""table table-sm table-striped col-sm-12"">
	<thead class=""thead white-on-green"">
		<tr><th colspan = ""3"">{0}</th><th>Výsledek</th></tr>
	</thead>
	<tbody>
";

    private const string htmlEndMask =
@"
	</tbody>
</table>

<p class=""margin-top-20"">
	<img class=""rounded margin-right-10"" src =""/pics/cards.png"" alt=""rozdání"" height=""32""/>
	<a href=""{0}.pdf"">Rozdání</a>
</p>

<p class=""margin-top-20"">
	<img class=""rounded margin-right-10"" src =""/pics/vysledky.png"" alt=""lístky"" height=""32""/>
	<a href=""{0}.txt"">Zápisové lístky</a>
</p>
";

    public static string HtmlEnd { get { return string.Format(htmlEndMask, "/pages/destne/2026/" + SourceFileName); } }
    #endregion
}
