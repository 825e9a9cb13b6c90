/*
 * Static registry that maps type names to types, so that objects can be created from names stored
 * in data. mAssemblies and mOnderwerpen are parallel lists: index n in one belongs to index n in
 * the other. An assembly's onderwerp slot stays null until RegistreerOnderwerp fills it, which
 * must come after RegistreerAssembly. Each registered type can be found by its full name, and
 * types in the LorsaLin namespace also under the alias "DhBasis.<Name>". The static constructor
 * registers the executing assembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace LorsaLin
{
    [ComVisibleAttribute(false)]
    public class DhRegistratie : DhBasisObject
    {
        /// <summary>
        /// The order of registration fixes each assembly's index, which is shared with
        /// mOnderwerpen.
        /// </summary>
        private static ArrayList mAssemblies;
        private static ArrayList mOnderwerpen;
        /// <summary>
        /// Entries are assigned through the indexer, so a later assembly with the same full name or
        /// alias overwrites the earlier entry.
        /// </summary>
        private static Dictionary<string, Type> mTypes;

        #region     ---  Constructors  ---
        static DhRegistratie()
        {
            mTypes = new Dictionary<string, Type>();
            mAssemblies = new ArrayList();
            mOnderwerpen = new ArrayList();

            RegistreerAssembly(Assembly.GetExecutingAssembly());
        }
        #endregion

        #region     ---  Members  ---

        public static void RegistreerAssembly(Assembly mijnassembly)
        {
            // An assembly already in the list is ignored, which keeps the two lists the same
            // length.
            if (mAssemblies.IndexOf(mijnassembly) < 0)
            {
                mAssemblies.Add(mijnassembly);
                mOnderwerpen.Add(null);
                // GetTypes can throw ReflectionTypeLoadException when some types fail to load;
                // Maak reports the loader exceptions of that exception type.
                Type[] types = mijnassembly.GetTypes();
                for (int n = 0; n < types.Length; n++)
                {
                    mTypes[types[n].FullName] = types[n];
                    // The base classes write their XML under the namespace DhBasis (mKlasseNaam).
                    if (types[n].Namespace == "LorsaLin")
                        mTypes["DhBasis." + types[n].Name] = types[n];
                }
            }
        }

        public static Type ZoekType(string TypeName)
        {
            Type t;

            // An unknown name gives null rather than an exception.
            if (mTypes.TryGetValue(TypeName, out t))
            {
                return t;
            }

            return null;
        }

        public static object Maak(string TypeName)
        {
            try
            {
                // For an unknown name, ZoekType returns null and CreateInstance throws, which
                // lands in the catch block. The type also needs a public parameterless
                // constructor.
                return Activator.CreateInstance(ZoekType(TypeName));
            }
            catch (Exception e)
            {

                // The failure is reported first, then each loader exception, and the exception is
                // thrown again to the caller.
                Trace.Fail("DhRegistratie.Maak " + TypeName + ":" + e.Message);
                if (e is ReflectionTypeLoadException)
                {
                    Exception[] exs = (e as ReflectionTypeLoadException).LoaderExceptions;
                    for (int n = 0; n < exs.Length; n++)
                    {
                        Trace.Fail(string.Format("Loader exceptie {0}/{1}: {2} --- Slotexceptie volgt.", n.ToString(), exs.Length.ToString(), exs[n].Message));
                    }
                }
                throw e;
            }
        }

        public static IDhOnderwerp GeefOnderwerp(string KlasseNaam)
        {
            // Matches by scanning each assembly's types for the full name, not through mTypes, so
            // "DhBasis." aliases are not found here.
            int n = ZoekAssemblyIndex(KlasseNaam);
            if (n < 0)
            {
                return null;
            }
            return mOnderwerpen[n] as IDhOnderwerp;
        }

        public static IDhOnderwerp GeefOnderwerp(object obj)
        {
            if (obj == null)
            {
                throw new Exception("Geefonderwerp, obj is null");
            }
            Type objType = obj.GetType();

            for (int n = 0; n < mAssemblies.Count; n++)
            {
                Assembly A = mAssemblies[n] as Assembly;
                // Assemblies are compared by full name, not by reference.
                if (objType.Assembly.FullName == A.FullName)
                {
                    return mOnderwerpen[n] as IDhOnderwerp;
                }
            }

            return null;
        }

        public static void RegistreerOnderwerp(IDhOnderwerp onderwerp, Assembly assem)
        {
            // The assembly must already be registered; otherwise a DhException is thrown.
            int n = mAssemblies.IndexOf(assem);

            if (n < 0)
            {
                throw new DhException("Assembly " + assem.FullName + " niet geregistreerd");
            }
            mOnderwerpen[n] = onderwerp;

        }
        #endregion

        #region     ---  Implementeer snelle zoekfuncties  ---
        public static ArrayList GeefOnderwerpen()
        {
            ArrayList onderwerpen = new ArrayList();

            // One onderwerp can be registered for several assemblies. Duplicates are dropped, so
            // the result can be shorter than the number of assemblies.
            for (int n = 0; n < mOnderwerpen.Count; n++)
            {
                // Alleen als het geen null is en hij niet al in de lijst staat neem hem mee
                if(mOnderwerpen[n] != null && onderwerpen.IndexOf(mOnderwerpen[n]) < 0)
                {
                    onderwerpen.Add(mOnderwerpen[n]);
                }
            }
            return onderwerpen;
        }
        #endregion

        private static int ZoekAssemblyIndex(string TypeName)
        {
            for (int n = 0; n < mAssemblies.Count; n++)
            {
                Assembly A = mAssemblies[n] as Assembly;
                // The first assembly in registration order that contains the name wins.
                foreach (Type t in A.GetTypes())
                {
                    if (t.FullName == TypeName)
                    {
                        return n;
                    }
                }
            }
            return -1;
        }
    }
}
