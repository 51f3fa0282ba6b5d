/*
 * Builds a tree of linked keywords from a built-in list of phrases, prints it, and saves part of a
 * search result page for each distinct name in it. Each phrase loses its short words and tabs and
 * becomes a top-level key. A second pass over a snapshot of those keys links each multi-word
 * phrase to its first word, its remaining text and its single words, and also hangs entries under
 * the first word's own top-level key. The finished tree is printed, flattened into names, and each
 * name then drives one web request whose trimmed response is written to a text file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;

namespace scootgen
{
    class Program
    {
        static void Main(string[] args)
        {
            var r = "patinete \r\nmonopatin \r\n\r\npatinete eletrico\t\r\npatinete motorizado\t\r\npatinete infantil\t\r\npatinete electrico\t\r\npatinete micro\t\r\npatinete da barbie\t\r\npatinete decathlon\r\n\r\nmonopatin motorizado\t\r\nmonopatin infantil\t\r\nmonopatin \r\nmonopatin electrico\t\r\nmonopatin a motor\t\r\nmonopatin 3 ruedas\t\r\n\r\n\r\n\r\nJuegos De Monopatin\r\nMonopatin 2 Ruedas\r\nMonopatin Electrico\r\nTienda De Monopatin\r\nMonopatin en La Calle \r\nMonopatin a Motor\r\nMonopatin De Dos Ruedas\r\nJuegos De Monopatin en La Calle \r\nMonopatin Dos Ruedas\r\nJuego De Monopatin\r\nMonopatin De Gasolina\r\nJocs De Monopatin\r\nJuegos Monopatin\r\nMonopatin a Gasolina\r\nJuegos De Monopatin en La Calle\r\nMonopatin Articulado\r\n\r\n\r\ntrucos de monopatin  \r\ntrucos de patinete  \r\n\r\ntienda scoot \r\nScooter Libby  \r\nzona de scooter  \r\nvespa choza  \r\npiezas del scooter  \r\ntrucos de scooter  \r\n\r\npatinete eletrico com assento\t\r\npatinete eletrico scooter\t\r\npatinete eletrico 800w\t\r\npatinete eletrico 1000w\t\r\npatinete eletrico candide\t\r\nmercadolivre patinete electrico\r\n\r\n\r\npatinete motorizado a gasolina\t\r\npatinete motorizado eletrico\t\r\npatinete motorizado\t\r\npatinete motorizado usado\t\r\npatinete motorizado barato\t\r\npatinete motorizado a venda\t\r\npatinete motorizado com assento\t\r\n\r\nmonopatin electrico segunda mano\t\r\nmonopatin electrico mercadolibre\r\nmonopatin electrico scooter\t\r\nmonopatin electrico precio\t\r\n";
            // RemoveEmptyEntries drops the blank lines between phrase groups, so only phrase lines
            // reach the loop.
            var init = r.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Names live in the first three levels; every innermost Dictionary<string,string> is
            // created empty.
            var dic = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, string>>>>();
            foreach (var item in init)
            {
                var newentry = "";
                var words = item.Split(' ');
                foreach (var b in words)
                {
                    // Words of three characters or fewer are dropped, so "Juegos De Monopatin en
                    // La Calle " becomes "Juegos Monopatin Calle"; "barbie\t" has length 7 and is
                    // kept, its tab removed below.
                    if (b.Length > 3)
                        newentry += b + " ";
                }
                var str = newentry.Trim().Replace("  ", " ").Replace("\t","").Trim();
                // The two "patinete motorizado\t" lines share one key, while keys that differ only
                // in case, such as "monopatin electrico" and "Monopatin Electrico", stay separate.
                if (!dic.ContainsKey(str))
                    dic.Add(str,new Dictionary<string,Dictionary<string,Dictionary<string,string>>>());
            }
            // The keys are copied because the loop adds to dic, and enumerating dic.Keys while it
            // changes would throw InvalidOperationException.
            var keys = new string[dic.Keys.Count()];
            dic.Keys.CopyTo(keys, 0);
            foreach (var item in keys)
            {
                var words = item.Split(' ');
                var newentry = "";
                foreach (var b in words)
                {
                    if (b.Length > 3)
                        newentry += b + " ";
                }
                var str = newentry.Trim().Replace("  ", " ").Replace("\t", "").Trim();
                if (str == "")
                {
                    continue;
                }
                var parts = str.Split(' ');

                // Single-word keys get children only when they are the first word of another
                // phrase.
                if (parts.Count() > 1)
                {
                    if (!dic.ContainsKey(parts[0]))
                        dic.Add(parts[0], new Dictionary<string, Dictionary<string, Dictionary<string, string>>>());
                    if (!dic[item].ContainsKey(parts[0]))
                        dic[item].Add(parts[0], new Dictionary<string, Dictionary<string, string>>());
                    // Replace removes every occurrence of the first word, so for "patinete
                    // motorizado usado" left is "motorizado usado".
                    var left = item.Replace(parts[0], "").Trim();
                    if (!dic[item].ContainsKey(left))
                        dic[item].Add(left, new Dictionary<string, Dictionary<string, string>>());
                    if (!dic[item][parts[0]].ContainsKey(left))
                        dic[item][parts[0]].Add(left, new Dictionary<string, string>());
                    foreach (var p in parts)
                    {
                        if (!dic[item].ContainsKey(p))
                            dic[item].Add(p, new Dictionary<string, Dictionary<string, string>>());
                        // A word that contains left is skipped; in a two-word phrase that is the
                        // second word itself, while in the example "motorizado" and "usado" each
                        // get "motorizado usado".
                        if (!dic[item][p].ContainsKey(left) && !p.Contains(left))
                            dic[item][p].Add(left, new Dictionary<string, string>());
                        // These steps don't use p, so after the first pass their ContainsKey
                        // checks make them add nothing; for the example, "patinete" gets
                        // "motorizado usado" and "motorizado".
                        if (!dic[parts[0]].ContainsKey(left) && !parts[0].Contains(left))
                            dic[parts[0]].Add(left, new Dictionary<string, Dictionary<string, string>>());
                        if (!dic[parts[0]].ContainsKey(parts[1]) && !parts[0].Contains(parts[1]))
                            dic[parts[0]].Add(parts[1], new Dictionary<string, Dictionary<string, string>>());
                        // The leading ContainsKey test keeps the indexer from throwing when the
                        // step above skipped left; for the example, left already contains "usado",
                        // so nothing is added.
                        if (!dic[parts[0]].ContainsKey(left) || dic[parts[0]][left].ContainsKey(parts.Last()) || left.Contains(parts.Last()) || parts[1].Contains(parts.Last()) || parts[0].Contains(parts.Last()))
                        {
                        }
                        else
                        {
                            dic[parts[0]][left].Add(parts.Last(), new Dictionary<string, string>());
                        }
                        // For a two-word phrase the last word is the second word, so nothing is
                        // added, while the example puts "usado" under "patinete" then
                        // "motorizado".
                        if (!dic[parts[0]].ContainsKey(parts[1]) || dic[parts[0]][parts[1]].ContainsKey(parts.Last()) || parts[1].Contains(parts.Last()))
                        {
                        }
                        else
                        {
                            dic[parts[0]][parts[1]].Add(parts.Last(), new Dictionary<string, string>());
                        }
                    }
                }
            }
            int x = 1;
            int c = 0;
            var names = new Dictionary<string, List<string>>();
            foreach (var item in dic)
            {
                x++;
                // Three levels are printed, with 0, 4 and 9 spaces of indentation.
                Console.WriteLine(item.Key);

                // names flattens the tree so every name at any depth becomes its own key, and
                // each one is searched exactly once below.
                if (names.ContainsKey(item.Key))
                    c++;
                else
                    names.Add(item.Key, new List<string>());

                foreach (var item2 in item.Value)
                {
                    x++;
                    Console.WriteLine("    " + item2.Key);
                    // A name's list gathers its direct children from every parent it appears
                    // under, and repeats are counted instead of added.
                    if (names[item.Key].Contains(item2.Key))
                        c++;
                    else
                        names[item.Key].Add(item2.Key);
                    if (names.ContainsKey(item2.Key))
                        c++;
                    else
                        names.Add(item2.Key, new List<string>());
                    foreach (var item3 in item2.Value)
                    {
                        x++;
                        Console.WriteLine("         " + item3.Key);
                        if (names[item2.Key].Contains(item3.Key))
                            c++;
                        else
                            names[item2.Key].Add(item3.Key);
                        if (names.ContainsKey(item3.Key))
                            c++;
                        else
                            names.Add(item3.Key, new List<string>());
                    }
                }
            }
            foreach (var item in names)
            {
                // The using declaration disposes the client at the end of each iteration; an
                // exception from DownloadString isn't caught, so a failed request ends the run.
                using var client = new WebClient();
                // Only spaces are replaced, so the example phrase is sent as
                // p=patinete+motorizado+usado.
                var webpage = client.DownloadString("http://search.yahoo.com/search?p=" + item.Key.Replace(" ", "+"));
                // A page that lacks this marker is skipped and the remaining downloads go on.
                if (!webpage.Contains("id=\"listadosContent\">"))
                    continue;
                // Index 1 is the text after the first marker, present thanks to the check above;
                // index 0 of the next split keeps what precedes the navigation tag, or all of it
                // if the tag is absent.
                var refinements = webpage.Split(new string[] { "id=\"listadosContent\">" }, StringSplitOptions.None)[1];
                var fin = refinements.Split(new string[] { "<nav id=\"paginado\"" }, StringSplitOptions.None)[0];
                // The file name is the key itself, so a file of that name already in the base
                // directory is overwritten.
                File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + item.Key + ".txt", fin);
            }
        }
    }
}
