/*
 * Holds a generated tower: its task, placed bricks and height, built by Geneartor or from saved
 * lines, and written out with the task line first.
 */
using System.Linq;
using System.Text;

using System.Collections.Generic;

namespace GeneratorLib
{
  public class Vez
  {
    public ZadaniVeze Zadani;
    public List<UmisteniKostky> Kostky = new List<UmisteniKostky>();
    public int Vyska;

    public Vez(ZadaniVeze zadani)
    {
      Zadani = zadani;
      Kostky = new List<UmisteniKostky>();
    }

    /// <summary>
    /// Skips the first non-blank line as the task header; Vyska becomes the highest Patro found.
    /// </summary>
    public Vez(string[] lines)
    {
      Kostky = lines
        .Where(l => !string.IsNullOrWhiteSpace(l))
        .Skip(1)
        .Select(l => new UmisteniKostky(l))
        .ToList();

      Vyska = Kostky.OrderBy(k => k.Patro).Last().Patro;
    }

    public string Serialize()
    {
      StringBuilder b = new StringBuilder();
      b.AppendLine(Zadani.ToString());
      foreach (UmisteniKostky kostka in Kostky)
      {
        b.AppendLine(kostka.ToString());
      }

      return b.ToString();
    }
  }
}
