/*
 * Builds a random brick tower from a ZadaniVeze. Postav fills one floor after another, and each
 * floor is a bool grid walked cell by cell. For each cell, RKostka draws a random brick type still
 * in stock, VejdeSe checks that it fits on free cells inside the grid, PridejKostku marks its
 * cells, and the type's Pocet is lowered. When a floor cannot fill a cell within 100 draws, or the
 * stock runs out, ArgumentNullException is thrown, and Postav reads that as the end of the tower.
 * The Random and ReadBuffer fields are shared by all callers and used under locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GeneratorLib
{
  public static class Geneartor
  {
    public static Random Random = new Random();
    /// <summary>
    /// Caches file lines by path for ZadaniVeze, so several tasks on the same file read it from
    /// disk once.
    /// </summary>
    public static Dictionary<string, string[]> ReadBuffer = new Dictionary<string, string[]>();

    /// <summary>
    /// Floor 1 is always laid full. Higher floors are hollow for types D and DB and full for P and
    /// PB, and the B types also refuse same-coloured bricks sharing a side. An unknown type throws
    /// ArgumentOutOfRangeException, which is not caught here.
    /// </summary>
    public static Vez Postav(ZadaniVeze zadani)
    {
      Vez vez = new Vez(zadani);
      // Floor 1 is kept apart and only appended after all upper floors.
      UmisteniKostky[] prvniPatro = new UmisteniKostky[0];
      int patro = 1;
      List<UmisteniKostky> buffer = new List<UmisteniKostky>();

      while (true)
      {
        try
        {
          if (patro == 1)
            switch (zadani.Typ)
            {
              case "D":
                prvniPatro = PostavPatroPlne(vez, patro);
                break;
              case "DB":
                prvniPatro = PostavPatroPlne(vez, patro, true);
                break;
              case "P":
                prvniPatro = PostavPatroPlne(vez, patro);
                break;
              case "PB":
                prvniPatro = PostavPatroPlne(vez, patro, true);
                break;
              default:
                throw new ArgumentOutOfRangeException();
            }
          else
          {
            UmisteniKostky[] kostkyPatra;
            switch (zadani.Typ)
            {
              case "D":
                kostkyPatra = PostavPatroDute(vez, patro);
                break;
              case "DB":
                kostkyPatra = PostavPatroDute(vez, patro, true);
                break;
              case "P":
                kostkyPatra = PostavPatroPlne(vez, patro);
                break;
              case "PB":
                kostkyPatra = PostavPatroPlne(vez, patro, true);
                break;
              default:
                throw new ArgumentOutOfRangeException();
            }

            buffer.AddRange(kostkyPatra);
          }

          patro++;
        }
        catch (ArgumentNullException)
        {
          // Comes from RKostka when no stock is left, or from a floor builder after 100 failed
          // draws. The unfinished floor's bricks are dropped because its array is never returned,
          // so the tower ends at the floor below.
          break;
        }
      }

      buffer.AddRange(prvniPatro);
      vez.Kostky = buffer;
      // Here patro is the floor that failed to finish; the one below it is the last completed floor.
      vez.Vyska = patro - 1;
      return vez;
    }

    public static UmisteniKostky[] PostavPatroDute(Vez v, int patro, bool hlidatBarvy = false)
    {
      List<UmisteniKostky> kostky = new List<UmisteniKostky>();

      bool[,] obsahPatra = new bool[v.Zadani.X, v.Zadani.Y];
      for (int x = 0; x < obsahPatra.GetLength(0); x++) // x
      {
        for (int y = 0; y < obsahPatra.GetLength(1); y++) // y
        {
          // Only border cells start a brick. On a 4 by 3 floor, the two cells at x 1 and 2, y 1
          // are skipped, though a brick laid at the border may still reach over them.
          if (y != 0 && y != obsahPatra.GetLength(1) - 1 && x != 0 && x != obsahPatra.GetLength(0) - 1) continue;
          if (obsahPatra[x, y]) continue;
          int pokus = 0;
          // pokus counts draws that do not fit and draws refused for colour alike, and reaching
          // 100 gives up the whole floor.
          while (pokus < 100)
          {
            Kostka kostka = RKostka(v); // prazdne misto
            if (VejdeSe(obsahPatra, kostka, x, y))
            {
              if (hlidatBarvy && MaSpatnehoSouseda(kostka, kostky, v, x, y, patro)) { pokus++; continue; }
              kostky.Add(new UmisteniKostky()
              {
                Patro = patro,
                X = x,
                Y = y,
                Barva = kostka.Barva,
                Rozmery = $"{kostka.X}X{kostka.Y}",
                VelikostX = kostka.X,
                VelikostY = kostka.Y
              });
              PridejKostku(ref obsahPatra, kostka, x, y);
              // Kostka has no equality override, so this finds the very instance drawn and lowers
              // its stock inside the shared ZadaniVeze, using it up across all floors.
              v.Zadani.Kostky.First(kos => kos == kostka).Pocet--;
              break;
            }

            pokus++;
          }

          if (pokus == 100) throw new ArgumentNullException();
        }
      }

      return kostky.ToArray();
    }

    public static UmisteniKostky[] PostavPatroPlne(Vez v, int patro, bool hlidatBarvy = false)
    {
      List<UmisteniKostky> kostky = new List<UmisteniKostky>();

      bool[,] obsahPatra = new bool[v.Zadani.X, v.Zadani.Y];
      for (int x = 0; x < obsahPatra.GetLength(0); x++) // x
      {
        for (int y = 0; y < obsahPatra.GetLength(1); y++) // y
        {
          if (obsahPatra[x, y]) continue;
          int pokus = 0;
          while (pokus < 100)
          {
            Kostka kostka = RKostka(v); // prazdne misto
            if (VejdeSe(obsahPatra, kostka, x, y))
            {
              if (hlidatBarvy && MaSpatnehoSouseda(kostka, kostky, v, x, y, patro)) { pokus++; continue; }
              kostky.Add(new UmisteniKostky()
              {
                Patro = patro,
                X = x,
                Y = y,
                Barva = kostka.Barva,
                Rozmery = $"{kostka.X}X{kostka.Y}",
                VelikostX = kostka.X,
                VelikostY = kostka.Y
              });
              PridejKostku(ref obsahPatra, kostka, x, y);
              v.Zadani.Kostky.First(kos => kos == kostka).Pocet--;
              break;
            }

            pokus++;
          }

          if (pokus == 100) throw new ArgumentNullException();
        }
      }

      return kostky.ToArray();
    }

    /// <summary>
    /// True when a brick of the same colour placed on this floor shares a side with k at px,py;
    /// touching at a corner only is no neighbour.
    /// </summary>
    public static bool MaSpatnehoSouseda(Kostka k, List<UmisteniKostky> umisteni, Vez v, int px, int py, int patro)
    {
      // Example: u at 0,0 sized 2X1 and k sized 1X1 at 2,0. Here u.X+u.VelikostX is 2, equal to
      // px, and the y ranges 0..1 overlap, so it counts as a neighbour. With k at 2,1, the y
      // ranges no longer overlap and the x ranges 0..2 and 2..3 only meet, so it does not.
      return umisteni.Any(u => u.Barva == k.Barva &&
        ((u.X + u.VelikostX == px || px + k.X == u.X) && u.Y < py + k.Y && py < u.Y + u.VelikostY ||
         (u.Y + u.VelikostY == py || py + k.Y == u.Y) && u.X < px + k.X && px < u.X + u.VelikostX));
    }

    public static Kostka RKostka(Vez v)
    {
      var kostky = v.Zadani.Kostky.Where(k => k.Pocet > 0).ToArray();
      if (kostky.Length == 0) throw new ArgumentNullException("Nejsou kostky");
      // Random is not thread-safe and every task thread draws from it.
      lock (Random) return kostky[Random.Next(0, kostky.Length)];
    }

    public static bool VejdeSe(bool[,] patro, Kostka k, int sx, int sy)
    {
      // A brick reaching past the grid edge makes the array index throw, which is caught and read
      // as does not fit.
      try
      {
        for (int x = sx; x < sx + k.X; x++)
        {
          for (int y = sy; y < sy + k.Y; y++)
          {
            if (patro[x, y])
              return false;
          }
        }

        return true;
      }
      catch (IndexOutOfRangeException)
      {
        return false;
      }
    }

    /// <summary>
    /// Checks no bounds, so it must follow a true VejdeSe at the same position.
    /// </summary>
    public static void PridejKostku(ref bool[,] patro, Kostka k, int sx, int sy)
    {
      for (int x = sx; x < sx + k.X; x++)
      {
        for (int y = sy; y < sy + k.Y; y++)
        {
          patro[x, y] = true;
        }
      }
    }
  }
}
