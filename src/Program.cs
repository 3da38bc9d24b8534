/*
 * Runs the converter from the command line: Settings parses the arguments and supplies help or
 * error text, then, if a file was given, its PBN records are loaded and rendered to an HTML file
 * beside the source. Exceptions are reported on the console, and the program waits for a key
 * before closing.
 */
using Pbn2Html;
using Pbn2Html.PBN;

class Program
{
    static void Main(string[] args)
    {
        try
        {
            // Lines are printed whether processing continues or not; ProcessEvent is set only when
            // the file exists.
            foreach(var line in Settings.LoadParams(args))
                Console.WriteLine(line);

            if (Settings.ProcessEvent)
            {
                Console.WriteLine("Opening PBN file " + Settings.SourceUrl);
                List<PBNrecord> deals = PBNrecord.NactiPBN(Settings.SourceUrl);

                if (deals == null || deals.Count == 0) 
                    Console.WriteLine("The file contains no PBN records.");
                else
                {
                    Console.WriteLine($"The event is loaded, it contains {deals.Count} records.");
                    File.WriteAllText(Settings.OutputHtml, HtmlConvertor.GenerateHtml(deals));
                    Console.WriteLine("Output saved into " + Settings.OutputHtml);
                }
            }
        }
        catch (Exception ex) 
        {
            Console.WriteLine("Error:\n" + ex.Message);
            Console.WriteLine(ex);
        }
        Console.WriteLine();
        Console.Write("Press any key to continue...");
        Console.ReadKey();
    }
}
