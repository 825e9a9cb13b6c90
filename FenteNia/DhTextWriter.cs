/*
 * Holds two helpers for recipe text. An extension writes indentation tabs and marks the last level
 * of a multi-line operation with " |". DhReZoekenVervangen pairs a search object with a
 * replacement object under an action kind; it compares all three fields in Equals but keeps none
 * of them in its context copy.
 */
using DhAlfaGeometrie;
using System;
using System.IO;
using System.Runtime.InteropServices;
using DhDaken;
using DhGeometrie;
using LorsaLin;



namespace FenteNia
{
    /**
     *  @ingroup dh7_fentenia
     *  @class DhReTextWriterExtensions
     *    Deze class breidt de textwriter uit met het schrijven van inspringende tabs.
     */
    public static class DhReTextWriterExtensions
    {
        /// <summary>
        /// Writes Aantal tabs, and with MultiRegelOperatie the last one is preceded by " |". So 2
        /// gives tab, " |", tab, which DhReTekstOperatieLezer reads back as level 2. Zero writes
        /// nothing either way.
        /// </summary>
        public static void WriteTabs(this TextWriter tw, int Aantal, bool MultiRegelOperatie = false)
        {
            for (int i = 0; i < Aantal; i++)
            {
                if (MultiRegelOperatie && (i == Aantal - 1))
                {
                    tw.Write(" |");
                }
                tw.Write("\t");
            }
        }
    }


    /**
     *  @ingroup dh7_fentenia
     *  @class DhReZoekenVervangen
     *    Dit object heeft voor elk zoek en vervangobject 1 of 2 ZoekenVervangen regels
     *
     */
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReZoekenVervangen : DhBasisObject
    {
        //-------------------------------------------------------------------
        //	Constructie
        //-------------------------------------------------------------------
        public DhReZoekenVervangen()
            : base()
        {
            mAktie = eZoekenVervangenAktie.ZoekenVariabele;
            mZoekObject = null;
            mVervangObject = null;
        }

        public eZoekenVervangenAktie Aktie
        {
            get { return mAktie; }
            set { mAktie = value; }
        }

        public object ZoekObject
        {
            get { return mZoekObject; }
            set { mZoekObject = value; }
        }

        public object VervangObject
        {
            get { return mVervangObject; }
            set { mVervangObject = value; }
        }

        #region overrid
        //-------------------------------------------------------------------
        //	Equals
        //-------------------------------------------------------------------
        public override bool Equals(IDhBasisObject obj)
        {
            // A different action, search object or replace object makes the two unequal. When all
            // three match, or obj is of another type, the base comparison decides.
            if (obj is DhReZoekenVervangen)
            {
                DhReZoekenVervangen ZV = obj as DhReZoekenVervangen;

                if (ZV.mAktie != mAktie)
                {
                    return false;
                }

                // ZoekObject and VervangObject are typed object, so != compares references, not
                // contents.
                if (ZV.mZoekObject != mZoekObject)
                {
                    return false;
                }

                if (ZV.mVervangObject != mVervangObject)
                {
                    return false;
                }
            }
            return base.Equals(obj);
        }
        public override IDhBasisObject Copy()
        {
            throw new DhException("Copy methode niet geïmplementeerd");
        }
        /// <summary>
        /// Every object counts as context-equal, and ContextCopy returns a fresh default instance,
        /// so the context holds none of the three fields.
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            return true;
        }
        public override IDhBasisObject ContextCopy()
        {
            DhReZoekenVervangen Object = new DhReZoekenVervangen();
            return Object;
        }
        /// <summary>
        /// Nothing is taken over from Obj.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
        }
        public override void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhReZoekenVervangen");
            System.Console.Write("Aktie: ");
            System.Console.WriteLine(mAktie);
            System.Console.Write("Zoek Object ");
            // A null object prints as "geen"; otherwise its ToString output is printed.
            if (mZoekObject == null)
            {
                System.Console.WriteLine("geen");
            }
            else
            {
                System.Console.WriteLine(mZoekObject.ToString());
            }

            System.Console.Write("Einde gevonden: ");
            System.Console.Write("Vervang Object ");
            if (mVervangObject == null)
            {
                System.Console.WriteLine("geen");
            }
            else
            {
                System.Console.WriteLine(mVervangObject.ToString());
            }

            // The base object's dump follows this object's lines.
            base.Dump();
        }
        #endregion

        #region Attributen
        private object mZoekObject;
        private object mVervangObject;
        private eZoekenVervangenAktie mAktie;

        #endregion
    }
}
