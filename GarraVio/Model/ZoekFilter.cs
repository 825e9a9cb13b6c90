/*
 * Holds search criteria: words, chapters and a bouw status that defaults to Quatano.
 */
using System;
using System.Collections.Generic;

namespace GarraVio.Model
{
    public class ZoekFilter
    {
        /// <summary>
        /// Zoekwoorden
        /// </summary>
        public List<String> Zoekwoorden = new List<string>();
        
        /// <summary>
        /// Hoofdstukken
        /// </summary>
        public List<String> Hoofdstukken = new List<string>();

        /// <summary>
        /// BouwStatus
        /// </summary>
        public BouwStatusEnum BouwStatus = BouwStatusEnum.Quatano;

        /// <summary>
        /// Splits on single spaces and drops empty pieces, so "a  b " gives ["a","b"]. Words are
        /// appended to any already present rather than replacing them.
        /// </summary>
        public void ZetZoekwoorden(String zoektekst)
        {
            String[] tekst = zoektekst.Split(' ');
            foreach (String el in tekst)
            {
                if (!String.IsNullOrEmpty(el))
                {
                    this.Zoekwoorden.Add(el);
                }
            }
        }
    }
}
