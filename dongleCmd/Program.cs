/*
 * Reads parsed command-line options and performs one dongle operation: it prints the dongle id and
 * expiry, writes a .c2v request file into a folder, or applies a .v2c update file. Run checks the
 * options in that order, so when several are given only the first one set is acted on. Any
 * exception is caught and printed instead of ending the process.
 */
using System;
using CommandLine;

using dongle;

namespace dongleCmd
{
    class Program
    {
        public class Options
        {
            [Option('q', "query", Required = false,
                HelpText = "query id and expired data, format = [id]_YYYYMMDD。"
                )]
            public bool Query { get; set; }

            [Option('r', "request", Required = false,
                HelpText = "generate request file (.c2v) in specified folder"
                )]
            public string RequestFilePath { get; set; }

            [Option('u', "update", Required = false,
                HelpText = "update dongle by provided update file (.v2c)"
                )]
            public string UpdateFile { get; set; }
        }

        static void Main(string[] args)
        {
            // WithParsed calls Run only when parsing succeeds, so Run never sees an unparsed
            // Options.
            Parser.Default.ParseArguments<Options>(args)
                .WithParsed(Run);
        }

        static void Run(Options option)
        {
            try
            {
                if (option.Query)
                {
                    string id = Dongle.GetDongleId();
                    // Dashes are removed so the output matches the [id]_YYYYMMDD form in the help
                    // text, while the request file name below keeps the dashes.
                    string date = Dongle.GetDongleInfo().Replace("-", "");
                    // If either value is empty, nothing is printed.
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(date))
                    {
                        Console.Write(id + "_" + date);
                    }
                }
                else if (!string.IsNullOrEmpty(option.RequestFilePath))
                {
                    // get request file name from id and date
                    string filename = "Dongle_User_" + Dongle.GetDongleId() + "_" + Dongle.GetDongleInfo() + ".c2v";
                    // get absolute path
                    string fullpath = option.RequestFilePath + "\\" + filename;
                    // get request file to 
                    Dongle.GetC2VRequestFile(fullpath);
                    // show sucess response
                    Console.WriteLine("request file save to: " + fullpath);
                }
                else if (!string.IsNullOrEmpty(option.UpdateFile))
                {
                    var r = Dongle.UpdateV2cLicenseFile(option.UpdateFile);
                    // Only a return value of zero counts as success, and any other code is
                    // reported just as failed.
                    string resultStr = r == 0 ? "success" : "failed";
                    Console.Write("Update license " + resultStr);
                }
                else
                {
                    // Reached when no option is set. The three writes use Write, so they appear on
                    // one line.
                    Console.Write("incorrect commandline option");
                    Console.Write(String.Format("{0}", option));
                    Console.Write(Parser.Default.FormatCommandLine(option));
                }
            }
            catch(Exception ex)
            {
                Console.Write(String.Format("Error happen: {0}", ex));
            }
        }
    }
}
