// Stand-in for the analysis program (ETABS, not available here): it reports the model file it was asked to open,
// on its console and, when GGETABS_ANALYSIS_REPORT names a file, at the end of that file.
using System;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        string report = args.Length == 0 ? "ETABS stand-in: new model" : "ETABS stand-in: opened " + args[0]
            + (File.Exists(args[0]) ? "" : " (no such file)");
        Console.WriteLine(report);
        string log = Environment.GetEnvironmentVariable("GGETABS_ANALYSIS_REPORT");
        if (!string.IsNullOrEmpty(log))
            File.AppendAllText(log, report + Environment.NewLine);
        return 0;
    }
}
