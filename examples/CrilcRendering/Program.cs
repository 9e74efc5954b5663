/*
 * Renders the instance file named by the first argument through ClsCustomRendering.CRILCRendering,
 * then prints RepositoryPath, RenderPath, return id and the returned file name joined as one path.
 */
using System;
using System.Configuration;
using System.IO;
using WelmeTro;

namespace CrilcRendering
{
    // Renders a CRILC instance to HTML: CrilcRendering.exe <instance file> [return id]
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Without a second argument the return id is 1.
            int intReturnId = args.Length > 1 ? int.Parse(args[1]) : 1;
            string strFileName = new ClsCustomRendering().CRILCRendering(intReturnId, args[0]);
            Console.WriteLine(Path.Combine(ConfigurationManager.AppSettings["RepositoryPath"], ConfigurationManager.AppSettings["RenderPath"], intReturnId.ToString(), strFileName));
        }
    }
}
