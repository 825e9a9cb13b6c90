/*
 * Turns a material Guid into a name for a given naming method. Each method's table is loaded once
 * from a semicolon-separated embedded resource into a static cache the first time it is asked for.
 * Read and lookup failures are rethrown as a plain Exception with a Dutch message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ZenneZo
{
  public static class MaterialMappingProvider
  {
    
    public static string GeefMateriaalNaam(Guid MateriaalId, MateriaalNaamgeving NaamgevingMethode)
    {
      if (!mMateriaalMappings.ContainsKey(NaamgevingMethode))
      {
        // The empty table is registered before reading, so LeesTabel fills it in place through the
        // cache.
        mMateriaalMappings.Add(NaamgevingMethode, new Dictionary<Guid, string>());
        LeesTabel(NaamgevingMethode);
      }
      try
      {
        // A Guid missing from the table raises KeyNotFoundException here, and the catch rethrows
        // it as an Exception naming that Guid.
        return mMateriaalMappings[NaamgevingMethode][MateriaalId];
      }
      catch
      {
        throw new Exception("Materiaal '" + MateriaalId.ToString() + "' is niet gevonden in mapping tabel.");
      }
    }

    private static void LeesTabel(MateriaalNaamgeving methode)
    {
      try
      {
        // Only RevitGG reads a resource. For any other method the cached table stays empty, so
        // every lookup for it throws.
        if (methode == MateriaalNaamgeving.RevitGG)
        {
          StreamReader rd = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("DhRevitCommon.Resources.DhGrondstoffen_RevitGG.txt"));
          while (!rd.EndOfStream)
          {
            // Each line is split as Guid;name, and lines with an empty name are skipped. A line
            // without a semicolon throws on tokens[1], which stops the read at the catch below.
            string[] tokens = rd.ReadLine().Split(';');
            if ((tokens[1] != ""))
            {
              mMateriaalMappings[methode].Add(Guid.Parse(tokens[0]), tokens[1].Trim());
            }
          }
        }
      }
      catch
      {
        throw new Exception("Fout bij het inlezen van de materiaal mapping voor " + Enum.GetName(typeof(MateriaalNaamgeving), methode));
      }
    }

    /// <summary>
    /// Dictionary die materiaal mapping bevat (Gidcode -> Naam bulding smart)
    /// </summary>
    private static Dictionary<MateriaalNaamgeving, Dictionary<Guid, string>> mMateriaalMappings = new Dictionary<MateriaalNaamgeving, Dictionary<Guid, string>>();
  }
}
