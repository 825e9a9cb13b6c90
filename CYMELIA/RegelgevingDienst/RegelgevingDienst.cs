using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace CYMELIA.RegelgevingDienst
{
    public class CircularityResults
    {
        public Double Schaduwkosten { get; set; }
        public Double OverallDP { get; set; }
        public Double OverallMCI { get; set; }
        public Double BCI { get; set; }
        public string JsonOutput { get; set; }

    }

    /// <summary>
    /// Dit is de factory class die gebruikt moet worden om een instantie van de interface
    /// IRegelgevingDienst te krijgen.
    /// </summary>
    public class RegelgevingFactory
    {
        /// <summary>
        /// Cached after the first successful load. While it stays null, every call tries to load
        /// the assembly again.
        /// </summary>
        private static IRegelgevingDienst mInstantie = null;
        /// <summary>
        /// Deze methode geeft een instantie van type IRegelgevingDienst terug. Deze kan
        /// gebruikt worden voor het berekenen van o.a. bouwkosten van een maatuitvoering
        /// en het uitvoeren van een conformiteitstoets.
        /// 
        /// Indien het lukt om een instantie aan te maken, geeft deze methode altijd een IRegelgevingDienst
        /// object terug. Als er een fout optreedt bij de initialisatie (bijv. als de instantie
        /// niet aangemaakt kan worden) is de waarde null.
        /// </summary>
        /// <returns>Client object die gebruikt moet worden om IRegelgevingDienst acties mee uit te voeren.</returns>
        public static IRegelgevingDienst GeefRegelgevingDienst()
        {
            if (mInstantie == null)
            {
                Assembly a = null;

                // Dynamisch aan te maken assemblyname. Je kan niet aan 1 statement zien
                // hoe de assembly bepaald wordt die geladen moet worden. 
                AssemblyName an = new AssemblyName();
                // gebruik de huidige public key informatie om de assembly te bepalen. 
                Assembly aCaller = Assembly.GetCallingAssembly();
                an.Name = "Regelgeving.Interface";
                // Version, public key and culture are copied from the calling assembly, so
                // Regelgeving.Interface must carry the same version and be signed with the same
                // key to load.
                an.Version = aCaller.GetName().Version;
                an.SetPublicKey(aCaller.GetName().GetPublicKey());
                an.CultureInfo = aCaller.GetName().CultureInfo;

                string assemblyName = Path.Combine(LorsaLin.DhConfiguratie.GeefAlgemeenProgrammaPad(), an.Name + ".dll");
                // CodeBase names the general program folder as the location of the assembly.
                an.CodeBase = assemblyName;

                try
                {
                    a = Assembly.Load(an);

                    Type[] types = LoadTypes(a);
                    foreach (Type t in types)
                    {
                        // Types are matched by interface name only. The is check below skips a
                        // type whose interface has the same name but a different identity, and the
                        // first type that passes wins.
                        if (t != null && t.GetInterface("IRegelgevingDienst") != null)
                        {
                            // Needs a public parameterless constructor.
                            object o = a.CreateInstance(t.FullName);
                            if (o != null && o is IRegelgevingDienst)
                            {
                                mInstantie = o as IRegelgevingDienst;
                                break;
                            }
                        }
                    }
                // er gaat een uitzondering af als de assembly niet gevonden of niet geladen kon
                // worden. Betere informatie is hierover niet beschikbaar.
                }
                catch (FileNotFoundException fileNotFoundExcep)
                {
                    // Only these three exception types are caught, and each leaves the result
                    // null. Other exceptions reach the caller.
                    SchrijfExceptionNaarConsole(fileNotFoundExcep);
                }
                catch (FileLoadException fileLoadExcep)
                {
                    SchrijfExceptionNaarConsole(fileLoadExcep);
                    
                }
                catch (LorsaLin.DhException dhException)
                {
                    SchrijfExceptionNaarConsole(dhException);
                }
            }

            return mInstantie;
        }

        /// <summary>
        /// Calls to these methods are removed in non-DEBUG builds, so a failed load then returns
        /// null without any output.
        /// </summary>
        [Conditional("DEBUG")]
        private static void SchrijfExceptionNaarConsole(FileNotFoundException fileNotFoundExcep)
        {
            System.Console.WriteLine("GeefRegelgevingDienst uitzondering: " + fileNotFoundExcep.Message);
        }

        [Conditional("DEBUG")]
        private static void SchrijfExceptionNaarConsole(FileLoadException fileLoadExcep)
        {
            System.Console.WriteLine("GeefRegelgevingDienst uitzondering: " + fileLoadExcep.Message);
        }

        [Conditional("DEBUG")]
        private static void SchrijfExceptionNaarConsole(LorsaLin.DhException dhException)
        {
            System.Console.WriteLine("GeefRegelgevingDienst uitzondering: " + dhException.Message);
        }

        /// <summary>
        /// Any failure while reading the exported types becomes a DhException, which the factory
        /// catches.
        /// </summary>
        private static Type[] LoadTypes(Assembly ass)
        {
            try
            {
                return ass.GetExportedTypes();
            }
            catch (Exception)
            {
                throw new LorsaLin.DhException("Verkeerde versie van assembly");
            }
        }

    }
}
