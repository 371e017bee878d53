/*
 * Starts one thread per .in file in the directory named by the first argument, and each thread
 * keeps building a Vez from that file until Run is cleared by pressing Enter. All threads report
 * into the shared NejlepsiVeze dictionary, keyed by file path and guarded by a lock. Only a
 * strictly taller Vez replaces the stored one and is written to disk.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GeneratorLib;
using System.IO;

namespace Generator
{
    class Program
    {
        /// <summary>
        /// Keyed by ZadaniVeze.Cesta and touched only inside lock(NejlepsiVeze), because every
        /// generator thread writes to it.
        /// </summary>
        public static Dictionary<string, Vez> NejlepsiVeze = new Dictionary<string, Vez>();
        public static DateTime StartTime;
        private static List<Thread> _threadPool = new List<Thread>();
        public static bool Run = true;
        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Prvni argument musi byt adresar s .in soubory");
                Console.ReadLine();
                return;
            }
            else
            {
                DirectoryInfo di = new DirectoryInfo(args[0]);
                StartTime = DateTime.Now;
                foreach (var fi in di.GetFiles("*.in"))
                {
                    ZadaniVeze zadani = new ZadaniVeze(fi.FullName);
                    // zadani is declared inside the loop body, so each lambda captures its own
                    // instance rather than the last file's.
                    Thread thread = new Thread(() => RepeatGenerovat(zadani));
                    _threadPool.Add(thread);
                    thread.Start();
                }
                Console.ReadLine();
                Run = false;
            }
        }

        public static void RepeatGenerovat(ZadaniVeze zadani)
        {
            while (Run)
            {
                Generovat(zadani);
            }
        }
        public static void Generovat(ZadaniVeze zadani)
        {
            zadani = new ZadaniVeze(zadani.Cesta); //reload souboru
            Vez vez = Geneartor.Postav(zadani);
            bool show = false;
            lock (NejlepsiVeze)
            {
                if (NejlepsiVeze.ContainsKey(zadani.Cesta))
                {
                    // An equal height keeps the stored Vez, so ties are not rewritten.
                    if (vez.Vyska > NejlepsiVeze[zadani.Cesta].Vyska)
                        show = true;
                }
                else
                    show = true;
                if (show)
                    NejlepsiVeze[zadani.Cesta] = vez;
            }
            if (show)
            {
                Console.WriteLine("Nova nejlepsi vez pro soubor {0}", zadani.Cesta);
                FileInfo fi = new FileInfo(zadani.Cesta);
                // Swaps the last two characters for "05", so C:\data\a.in becomes C:\data\a.05.
                string cesta = fi.FullName.Substring(0, fi.FullName.Length - 2) + "05";
                File.WriteAllText(cesta, vez.Serialize());
            }
            Console.WriteLine("Pokud chcete program zastavit zmacknete libovolnou klavesu. {0} dokonceno", zadani.Cesta);
        }
    }
}
