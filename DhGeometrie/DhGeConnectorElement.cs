/*
 * Describes a connector: an origin point, a normal direction, a connector type and free string
 * key/value parameters. The copy constructor and Copy give the new object its own point, direction
 * and dictionary. Binary Read and Write share one version-1 layout, while Dump and BoomViewerInfo
 * print the same fields as text. GeometrieEquals always throws.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
    [ComVisibleAttribute(false)]
    public class DhGeConnectorElement : DhGeObject
    {
        /// <summary>
        /// Stored as an int in the binary layout.
        /// </summary>
        ConnectorType mType;
        DhGePunt mNulPunt = new DhGePunt();
        DhGeRichting mNormaal = new DhGeRichting();

        /// <summary>
        /// Written as a count followed by key/value pairs, in the dictionary's enumeration order.
        /// </summary>
        Dictionary<string, string> mParameters = new Dictionary<string, string>();

        public DhGeConnectorElement() : base() { }
        
        /// <summary>
        /// Builds new point and direction objects from the arguments rather than keeping the
        /// caller's references.
        /// </summary>
        public DhGeConnectorElement(DhGePunt NulPunt, DhGeRichting Normaal,ConnectorType Type) : base() 
        {   mNulPunt = new DhGePunt(NulPunt);
            mNormaal = new DhGeRichting(Normaal);
            mType = Type;
        }

        /// <summary>
        /// Copies the parameters entry by entry into its own dictionary, so adding or removing a
        /// parameter on one element leaves the other unchanged.
        /// </summary>
        public DhGeConnectorElement(DhGeConnectorElement Object) 
        {
            mNulPunt = Object.NulPunt.Copy() as DhGePunt;
            mNormaal = Object.Normaal.Copy() as DhGeRichting;
            mType = Object.Type;

            foreach (KeyValuePair<string,string> P in Object.Parameters)
                mParameters.Add(P.Key,P.Value);
        }
        public DhGePunt NulPunt
        {
            get { return mNulPunt; }
            // The setters keep the given reference as it is, without copying.
            set { mNulPunt = value; }

        }

        public DhGeRichting Normaal
        {
            get { return mNormaal; }
            set { mNormaal = value; }
        }

        public ConnectorType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        public Dictionary<string,string> Parameters
        {
            get { return mParameters; }
            set { mParameters = value; }
        }
        
        /// <summary>
        /// Always throws DhException, so connector elements cannot be compared by geometry.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            throw new DhException("Kees is het absoluut niet eens met deze wijze van implementeren, dus voordat je de GeometrieEquals methode maakt, graag eerst herschrijven");
        }

        /// <summary>
        /// Accepts only version 1. Layout: point, normal, type as an int, pair count, then each key
        /// and value.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            if (Versie != 1)
                throw new DhException("Versienummer bij lezen van DhGeConnectorElement onjuist");

            mNulPunt.Read(Bestand);
            mNormaal.Read(Bestand);
            mType = (ConnectorType) Bestand.ReadInt32();

            int Aantal =  Bestand.ReadInt32();
            // Pairs are added to the existing dictionary; a key already present, or a key repeated
            // in the stream, makes Dictionary.Add throw.
            for (int I = 0; I <Aantal;I++)
            {
                var Key =Bestand.ReadString();
                var Value = Bestand.ReadString();
                mParameters.Add(Key, Value);
            }
        }

        /// <summary>
        /// Writes the fields in the same order that Read expects.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int Versie = 1;
            Bestand.Write(Versie);

            mNulPunt.Write(Bestand);
            mNormaal.Write(Bestand);
            Bestand.Write((int) mType);

            Bestand.Write(mParameters.Count);
            foreach (KeyValuePair<string,string> P in mParameters)
            {
                Bestand.Write(P.Key);
                Bestand.Write(P.Value);
            }

            
        }

        public override void Dump()
        {
            Console.WriteLine("Object: DhGeConnectorElement");
            Console.WriteLine("Nulpunt: ");
            mNulPunt.Dump();
            Console.WriteLine("Normaal: ");
            mNormaal.Dump();
            Console.WriteLine("Type: ");
            // Enum.GetName gives null for an undefined value, and then nothing is printed.
            Console.Write(Enum.GetName(typeof(ConnectorType), mType));
            Console.WriteLine("Parameters: ");
            foreach (KeyValuePair<string, string> P in mParameters)
                Console.WriteLine(P.Key + ": " + P.Value);

            base.Dump();
        }

        public override object Copy()
        {
            return new DhGeConnectorElement(this);
        }

        public override string BoomViewerInfo
        {
            get {
                var B = new StringBuilder();
                B.Append("Nulpunt: ");
                B.AppendLine(mNulPunt.BoomViewerInfo);
                B.Append("Normaal: ");
                B.AppendLine(mNormaal.BoomViewerInfo);
                B.AppendLine("Type: " + Enum.GetName(typeof(ConnectorType), mType));
                B.AppendLine("Parameters: ");
                foreach (KeyValuePair<string, string> P in mParameters)
                    B.AppendLine(P.Key + ": " + P.Value);
                return B.ToString();
            }
        }
    }
}
