/*
 * One placed brick with its floor, corner cell and size, read from or written as a space-separated
 * line.
 */
using System.Linq;

namespace GeneratorLib
{
  public struct UmisteniKostky
  {
    public int Patro;
    public int X;
    public int Y;
    public string Barva;
    public string Rozmery;
    public int VelikostX;
    public int VelikostY;

    public UmisteniKostky(string input)
    {
      string[] splitKostky = input
          .Split(' ')
          .Where(s => !string.IsNullOrWhiteSpace(s))
          .ToArray();

      Patro = int.Parse(splitKostky[0]);
      X = int.Parse(splitKostky[1]);
      Y = int.Parse(splitKostky[2]);
      Barva = splitKostky[3];
      Rozmery = splitKostky[4];
      // Upper-casing lets a size written as 2x3 parse too.
      string[] velikostSplit = Rozmery.ToUpper().Split('X');
      VelikostX = int.Parse(velikostSplit[0]);
      VelikostY = int.Parse(velikostSplit[1]);
    }

    public override string ToString()
    {
      // Coordinates are written one higher than stored, so grid cell 0,0 appears as 1 1.
      return $"{Patro} {X + 1} {Y + 1} {Barva} {Rozmery}";
    }
  }
}
