/*
 * Holds one result record with an identifier, two strings, five doubles, a flag and five lists of
 * related records; the constructor gives every field an empty, zero or false starting value, and
 * nothing here computes or checks those values.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatRekenzone
    {
        public Guid InstantieId;
        public string Naam;
        public string Bouwtype;
        public double Gebruiksoppervlakte;
        public double Verliesoppervlakte;
        public double D;
        public double C;
        public double q_v10_spec;
        public bool q_v10_spec_eigen;

        public List<EPGResultaatGebruiksfunctie> Gebruiksfuncties;
        public List<EPGDaglichtopening> Daglichtopeningen;
        public List<EPGConstructie> Constructies;
        public List<EPGVloer> Vloeren;
        public List<EPGResultaatKoudebrug> Koudebruggen;

        public EPGResultaatRekenzone()
        {
            InstantieId = Guid.Empty;
            Naam = String.Empty;
            Bouwtype = String.Empty;
            Gebruiksoppervlakte = 0.0;
            Verliesoppervlakte = 0.0;
            D = 0.0;
            C = 0.0;
            q_v10_spec = 0.0;
            q_v10_spec_eigen = false;

            // All five lists start empty, not null, so a result with no entries still iterates
            // over zero items in each list and callers can Add without creating the list first.
            Gebruiksfuncties = new List<EPGResultaatGebruiksfunctie>();
            Daglichtopeningen = new List<EPGDaglichtopening>();
            Constructies = new List<EPGConstructie>();
            Vloeren = new List<EPGVloer>();
            Koudebruggen = new List<EPGResultaatKoudebrug>();
        }
    }
}
