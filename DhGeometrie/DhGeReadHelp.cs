/*
 * Keeps comparison definitions, a last object id, display info and line styles in static fields,
 * so all callers share the same instances.
 */
using System;
using System.Collections.Generic;

namespace DhGeometrie
{
	class DhGeReadHelp
	{
		public static DhGeDefinities Definities = new DhGeDefinities();
		public static Guid LaatsteObjectId = Guid.Empty;
		public static DhGeAfbeeldInfo LaatsteAfbeeldInfo = new DhGeAfbeeldInfo();
		public static List<DhGeLijnStijl> LijnStijlen = new List<DhGeLijnStijl>();

		public DhGeReadHelp() { }
	}
}
