// Stand-in for the game's login and game servers: starts them on 127.0.0.1 on the ports of the
// client's config and runs until stopped (Ctrl+C).
//   dotnet run --project stubs/Server [ClientConfig.xml] [Catalogue.xml]
using System;
using System.IO;
using System.Threading;
using System.Xml;
using BRIVONOR;

namespace ServerStandIn
{
    public static class Program
    {
        /// <summary>
        /// The port of a connector node of the client's config.
        /// </summary>
        public static int ConfigPort(string configPath, string nodePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(configPath);
            return int.Parse(doc.SelectSingleNode("//" + nodePath + "/Port").InnerText.Trim());
        }

        public static int Main(string[] args)
        {
            string configPath = (args.Length > 0) ? args[0] : Path.Combine("Resources", "_NetworkConfig", "ClientConfig.xml");
            string cataloguePath = (args.Length > 1) ? args[1] : Path.Combine(AppContext.BaseDirectory, "Catalogue.xml");

            Log._Log = Console.WriteLine;

            StandInServer server = new StandInServer(Catalogue.Load(cataloguePath), ConfigPort(configPath, "LoginConnector"), ConfigPort(configPath, "GameConnector"));
            server.Start();

            bool bStop = false;
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e) { e.Cancel = true; bStop = true; };
            while (!bStop)
            {
                server.Update();
                Thread.Sleep(2);
            }
            server.Stop();
            return 0;
        }
    }
}
