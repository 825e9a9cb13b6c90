/*
 * Tracks temporary files and folders for each named program session and deletes them when a
 * session is removed or the whole registry shuts down. DhProgrammaSessies is a static registry:
 * Opstarten creates the list with a default session "_Standaard" that points at the system temp
 * folder and makes it current, and Afsluiten cleans up every session and drops the list. Paths
 * that end in the directory separator are treated as folders and all others as files; that
 * trailing separator is the only marker the cleanup uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace LorsaLin
{
    [ComVisible( false )]
    public class DhProgrammaSessie
    {
        public DhProgrammaSessie()
        {
            mNaam = "";
            mTijdelijkeMapNaam = "";
            mTijdelijkeBestanden = new List<string>();
        }

        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        public string TijdelijkeMapNaam
        {
            get { return mTijdelijkeMapNaam; }
            set { mTijdelijkeMapNaam = value; }
        }

        /// <summary>
        /// A file name must not end in the separator, because cleanup would then treat it as a
        /// folder; an exact duplicate string is ignored.
        /// </summary>
        public void RegistreerTijdelijkBestand( string BestandsNaam )
        {
            if ( BestandsNaam.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
            {
                throw new DhException( "Illegale bestandsnaam bij DhProgrammaSessie.RegistreerTijdelijkBestand" );
            }

            if ( mTijdelijkeBestanden.IndexOf( BestandsNaam ) < 0 )
            {
                mTijdelijkeBestanden.Add( BestandsNaam );
            }
        }

        public void RegistreerTijdelijkeMap( string MapNaam )
        {
            // The trailing separator is required so that VerwijderTijdelijkeBestanden deletes this
            // entry recursively as a directory.
            if ( !MapNaam.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
            {
                throw new DhException( "Illegale mapnaam bij DhProgrammaSessie.RegistreerTijdelijkeMap" );
            }

            if ( mTijdelijkeBestanden.IndexOf( MapNaam ) < 0 )
            {
                mTijdelijkeBestanden.Add( MapNaam );
            }
        }

        public void VerwijderTijdelijkeBestanden()
        {
            // Paths that no longer exist are skipped; the list is not cleared, so a second call
            // checks the same paths again.
            for ( int i = 0; i < mTijdelijkeBestanden.Count; i++ )
            {
                string BestandsNaam = mTijdelijkeBestanden[i];

                if ( BestandsNaam.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
                {
                    if ( Directory.Exists( BestandsNaam ) )
                    {
                        Directory.Delete( BestandsNaam, true );
                    }
                }
                else
                {
                    if ( File.Exists( BestandsNaam ) )
                    {
                        File.Delete( BestandsNaam );
                    }
                }
            }
        }

        private string mNaam;
        private string mTijdelijkeMapNaam;
        private List<string> mTijdelijkeBestanden;
    }

    [ComVisible( false )]
    public static class DhProgrammaSessies
    {
        static DhProgrammaSessies()
        {
            mSessies = null;
            mHuidigeSessieIndex = -1;
        }

        public static DhProgrammaSessie HuidigeProgrammaSessie
        {
            get
            {
                if ( mSessies == null )
                {
                    return null;
                }

                if ( mHuidigeSessieIndex < 0 )
                {
                    return null;
                }

                return mSessies[mHuidigeSessieIndex];
            }
            set
            {
                if ( mSessies == null )
                {
                    throw new DhException( "Programmasessie administratie is nog niet aktief, dus huidige sessie kan niet gezet worden" );
                }

                // A session that is not in the list gives index -1, and the getter then returns
                // null.
                mHuidigeSessieIndex = mSessies.IndexOf( value );
            }
        }

        public static void Opstarten()
        {
            if ( mSessies != null )
            {
                throw new DhException( "Programmasessie administratie is al aktief en kan dus niet opgestart worden" );
            }

            // Only one start is allowed until Afsluiten has set the list back to null.
            mSessies = new List<DhProgrammaSessie>();

            DhProgrammaSessie standaardSessie = new DhProgrammaSessie();
            standaardSessie.Naam = "_Standaard";
            standaardSessie.TijdelijkeMapNaam = Path.GetTempPath();
            mSessies.Add( standaardSessie );

            HuidigeProgrammaSessie = standaardSessie;
        }

        public static void Afsluiten()
        {
            if ( mSessies == null )
            {
                throw new DhException( "Programmasessie administratie is nog niet aktief en kan dus niet afgesloten worden" );
            }

            for ( int i = 0; i < mSessies.Count; i++ )
            {
                mSessies[i].VerwijderTijdelijkeBestanden();
            }

            // mHuidigeSessieIndex is left unchanged, but the getter checks for the null list
            // first; a later Opstarten resets the current session to the default one at index 0.
            mSessies = null;
        }

        /// <summary>
        /// Opstarten must have run first, because mSessies is otherwise null; a session whose name
        /// already exists is not added.
        /// </summary>
        public static void VoegSessieToe( DhProgrammaSessie Sessie )
        {
            if ( GeefSessie( Sessie.Naam ) == null )
            {
                mSessies.Add( Sessie );
            }
        }

        public static DhProgrammaSessie GeefSessie( string Naam )
        {
            if ( mSessies == null )
            {
                return null;
            }

            for ( int i = 0; i < mSessies.Count; i++ )
            {
                if ( mSessies[i].Naam == Naam )
                {
                    return mSessies[i];
                }
            }

            return null;
        }

        public static void VerwijderSessie( string Naam )
        {
            if ( mSessies == null )
            {
                return;
            }

            for ( int i = 0; i < mSessies.Count; i++ )
            {
                if ( mSessies[i].Naam == Naam )
                {
                    mSessies[i].VerwijderTijdelijkeBestanden();

                    mSessies.RemoveAt( i );
                    // Keeps the current index on the same session after the removal: if the
                    // current index is 2 and index 0 is removed, it becomes 1; removing the
                    // current session leaves no current session.
                    if ( mHuidigeSessieIndex == i )
                    {
                        mHuidigeSessieIndex = -1;
                    }
                    else if ( mHuidigeSessieIndex > i )
                    {
                        mHuidigeSessieIndex--;
                    }
                    return;
                }
            }
        }

        private static List<DhProgrammaSessie> mSessies;
        private static int mHuidigeSessieIndex;
    }
}
