/*
 * OkstraObject subclass holding a line geometry, a string coded by the Dreiwertige_Logik key
 * table, and two sets of related Boeschung objects.
 */
using Oklabi_NET;
using System;
using System.Collections.Generic;

namespace Oklabi.NET.Wrapper
{
    public class Boeschungskantenabschnitt : OkstraObject
    {
        
        [OkstraVersion()]
        public GeoLinie Liniengeometrie { get; set; }

        [OkstraVersion()]
        [KeyTable("Dreiwertige_Logik")]
        public String undeutlich { get; set; }

        /// <summary>
        /// Both sets start empty rather than null, so callers can add to them without a null check.
        /// </summary>
        [OkstraVersion()]
        public HashSet<Boeschung> ist_Unterkante_zu { get; set; } = new HashSet<Boeschung>();

        [OkstraVersion()]
        public HashSet<Boeschung> ist_Oberkante_zu { get; set; } = new HashSet<Boeschung>();

    }
}
