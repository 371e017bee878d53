/*
 * Drives the tower generator through its entry points and checks what it builds. Each test writes
 * a task file into a fresh temporary directory via Zadani, wraps the path in ZadaniVeze and passes
 * it to Geneartor.Postav or Program.Generovat. Vystup swaps Console output for a StringWriter so
 * printed messages can be asserted. The checks cover stock limits, overlap and bounds per floor,
 * full or edge-only floors, colour separation for types ending in B, an unknown type, and a
 * serialize-and-reload round trip.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Generator;
using GeneratorLib;
using Xunit;

// Program writes to the shared Console, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Generator.Tests
{
    public class GeneratorTests
    {
        static string Zadani(params string[] radky)
        {
            // A new directory per call keeps each test's input and its .05 output apart, and gives
            // Program.NejlepsiVeze, which is keyed by path, a path it has not seen before.
            string dir = Directory.CreateTempSubdirectory().FullName;
            string cesta = Path.Combine(dir, "vez.in");
            File.WriteAllLines(cesta, radky);
            return cesta;
        }

        static StringWriter Vystup()
        {
            var vystup = new StringWriter();
            // The redirect stays in effect for later tests until another call replaces it.
            Console.SetOut(vystup);
            return vystup;
        }

        [Fact]
        public void BezArgumentuVypiseNapovedu()
        {
            var vystup = Vystup();
            var vstup = new StringReader("\n");
            Console.SetIn(vstup);
            // Main is not public, so it is reached through reflection with an empty argument
            // array.
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new string[0] });
            Assert.Contains("Prvni argument musi byt adresar s .in soubory", vystup.ToString());
            // Peek returning -1 shows that Main read the single newline after printing the help.
            Assert.Equal(-1, vstup.Peek());
        }

        [Fact]
        public void GenerovatUloziJenVyssiVez()
        {
            // A 1x1 full floor with three red 1X1 bricks stacks three floors, giving height 3.
            string cesta = Zadani("1 1 P", "red 1X1 3");
            string hlaska = "Nova nejlepsi vez pro soubor " + cesta;
            var vystup = Vystup();
            Program.Generovat(new ZadaniVeze(cesta));
            Program.Generovat(new ZadaniVeze(cesta));
            // The second run reaches the same height, not a greater one, so the message appears
            // once.
            Assert.Single(vystup.ToString().Split('\n'), l => l.Contains(hlaska));
            string ulozena = Path.ChangeExtension(cesta, ".05");
            Assert.Equal(3, new Vez(File.ReadAllLines(ulozena)).Vyska);

            File.Delete(ulozena);
            // Lowering the recorded best to 2 lets the next height of 3 beat it, so the file is
            // written again.
            Program.NejlepsiVeze[cesta].Vyska = 2;
            Program.Generovat(new ZadaniVeze(cesta));
            Assert.True(File.Exists(ulozena));
        }

        [Theory]
        [InlineData("D")]
        [InlineData("DB")]
        [InlineData("P")]
        [InlineData("PB")]
        public void PostavDodrziPravidla(string typ)
        {
            string[] sklad = { "red 1X1 60", "blue 1X1 60", "green 1X1 60", "white 1X1 60", "green 2X1 20" };
            Vez vez = Geneartor.Postav(new ZadaniVeze(Zadani(new[] { "4 4 " + typ }.Concat(sklad).ToArray())));
            Assert.True(vez.Vyska >= 2);
            // Floors are numbered from 1, so the height equals the highest floor number used.
            Assert.Equal(vez.Vyska, vez.Kostky.Max(k => k.Patro));
            foreach (string s in sklad)
            {
                string[] p = s.Split(' ');
                Assert.True(vez.Kostky.Count(k => k.Barva == p[0] && k.Rozmery == p[1]) <= int.Parse(p[2]), s);
            }

            for (int patro = 1; patro <= vez.Vyska; patro++)
            {
                var kostky = vez.Kostky.Where(k => k.Patro == patro).ToList();
                // Each cell holds the index plus one of the brick covering it, and 0 for an empty
                // cell.
                int[,] bunky = new int[4, 4];
                for (int i = 0; i < kostky.Count; i++)
                {
                    var k = kostky[i];
                    for (int x = k.X; x < k.X + k.VelikostX; x++)
                        for (int y = k.Y; y < k.Y + k.VelikostY; y++)
                        {
                            Assert.InRange(x, 0, 3);
                            Assert.InRange(y, 0, 3);
                            Assert.Equal(0, bunky[x, y]);
                            bunky[x, y] = i + 1;
                        }
                }

                // The first floor and P types must be full. Otherwise only the edge is required:
                // on a 4x4 grid, x % 3 == 0 selects columns 0 and 3.
                bool plne = patro == 1 || typ.StartsWith("P");
                for (int x = 0; x < 4; x++)
                    for (int y = 0; y < 4; y++)
                    {
                        if (plne || x % 3 == 0 || y % 3 == 0) Assert.NotEqual(0, bunky[x, y]);
                        // Checking only the right and lower neighbour covers every adjacent pair
                        // of cells once.
                        if (!typ.EndsWith("B") || bunky[x, y] == 0) continue;
                        string barva = kostky[bunky[x, y] - 1].Barva;
                        if (x < 3 && bunky[x + 1, y] != 0 && bunky[x + 1, y] != bunky[x, y])
                            Assert.NotEqual(barva, kostky[bunky[x + 1, y] - 1].Barva);
                        if (y < 3 && bunky[x, y + 1] != 0 && bunky[x, y + 1] != bunky[x, y])
                            Assert.NotEqual(barva, kostky[bunky[x, y + 1] - 1].Barva);
                    }
            }
        }

        [Fact]
        public void PostavNeznamyTypVyhodi()
        {
            // X is not one of the known type letters.
            Assert.Throws<ArgumentOutOfRangeException>(() => Geneartor.Postav(new ZadaniVeze(Zadani("2 2 X", "red 1X1 9"))));
        }

        [Fact]
        public void PostavBarevneOddeluje()
        {
            // Two colours of 1X1 bricks fit a 3x3 floor only as a chessboard, where bricks of
            // one colour touch at corners alone.
            Vez vez = Geneartor.Postav(new ZadaniVeze(Zadani("3 3 PB", "red 1X1 40", "blue 1X1 40")));
            Assert.True(vez.Vyska >= 1);
            // Each brick has the colour of its floor's corner brick exactly when X + Y is even.
            Assert.All(vez.Kostky, k => Assert.Equal((k.X + k.Y) % 2 == 0, k.Barva == vez.Kostky.First(f => f.Patro == k.Patro && f.X == 0 && f.Y == 0).Barva));

            // One colour leaves no brick for the second cell: the floor ends instead of hanging.
            Assert.Equal(0, Geneartor.Postav(new ZadaniVeze(Zadani("2 2 PB", "red 1X1 20"))).Vyska);
        }

        [Fact]
        public void SerializeANacteniZpet()
        {
            Vez vez = Geneartor.Postav(new ZadaniVeze(Zadani("2 3 D", "red 1X1 20", "blue 1X2 5")));
            // TrimEnd drops the final newline, so no empty last element is left.
            string[] radky = vez.Serialize().TrimEnd().Split(Environment.NewLine);
            Assert.Equal("2 3 D", radky[0]);
            Assert.Equal(vez.Kostky.Count + 1, radky.Length);
            var k = vez.Kostky[0];
            // Coordinates are written 1-based; a brick at X 0, Y 0 on floor 1 gives "1 1 1" before
            // its colour and size.
            Assert.Equal($"{k.Patro} {k.X + 1} {k.Y + 1} {k.Barva} {k.Rozmery}", radky[1]);
            Vez nactena = new Vez(radky);
            Assert.Equal(vez.Kostky.Count, nactena.Kostky.Count);
            Assert.Equal(vez.Vyska, nactena.Vyska);

            // 2X2 bricks cannot cover the 9 cells of a 3x3 floor, so no floor is built and only
            // the header line is serialized.
            Vez prazdna = Geneartor.Postav(new ZadaniVeze(Zadani("3 3 P", "red 2X2 10")));
            Assert.Empty(prazdna.Kostky);
            Assert.Equal(0, prazdna.Vyska);
            Assert.Equal("3 3 P" + Environment.NewLine, prazdna.Serialize());
        }
    }
}
