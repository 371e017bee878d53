/*
 * Parses one stock line of colour, size and count: "red 2X3 5" gives Barva red, X 2, Y 3 and Pocet
 * 5, and the size splits only on capital X.
 */
using System.Linq;

namespace GeneratorLib
{
  public class Kostka
  {
    public string Barva;
    public int X;
    public int Y;
    public int Pocet;

    public Kostka(string input)
    {
      var split = input
        .Split(' ')
        .Where(s => !string.IsNullOrWhiteSpace(s))
        .ToArray();

      Barva = split[0];
      string velikost = split[1];
      var velikostSplit = velikost.Split('X');
      X = int.Parse(velikostSplit[0]);
      Y = int.Parse(velikostSplit[1]);
      Pocet = int.Parse(split[2]);
    }
  }
}
