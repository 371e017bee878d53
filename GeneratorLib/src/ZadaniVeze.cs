using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace GeneratorLib
{
  public class ZadaniVeze
  {
    public string Cesta;
    public int X;
    public int Y;
    public string Typ;

    public HashSet<Kostka> Kostky;

    /// <summary>
    /// First line "X Y Typ", then one brick line per stock entry.
    /// </summary>
    public ZadaniVeze(string cesta)
    {
      Cesta = cesta;
      // Lines are cached per path for the life of the process, so later changes to the file are
      // not seen. Every task thread uses the cache, so it is read and filled under one lock.
      string[] lines;
      lock (Geneartor.ReadBuffer)
      {
        lines = Geneartor.ReadBuffer.ContainsKey(cesta) ? Geneartor.ReadBuffer[cesta] : File.ReadAllLines(cesta);
        if (!Geneartor.ReadBuffer.ContainsKey(cesta)) Geneartor.ReadBuffer[cesta] = lines;
      }
      string first = lines.First(); // X Y Typ
      string[] splitter = first.Split(' ').Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
      X = int.Parse(splitter[0]);
      Y = int.Parse(splitter[1]);
      Typ = splitter[2];

      // Kostka has reference equality, so duplicate stock lines become separate entries.
      Kostky = new HashSet<Kostka>(lines.Skip(1).Select(l => new Kostka(l)));
    }

    public override string ToString()
    {
      return $"{X} {Y} {Typ}";
    }
  }
}
