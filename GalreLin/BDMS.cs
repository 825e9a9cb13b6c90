/*
 * Declares five fixed Guid identifiers, including an Empty value that differs from the Empty
 * fields of BDKM, BDPAT, BDGMS and BDGPAT.
 */
using System;

namespace GalreLin
{
    public class BDMS
    {
        public static readonly Guid Empty = new Guid("34631c61-9d9e-471f-9f4e-f903e7a97fd4");
        public static readonly Guid Beton = new Guid("70eed364-dca1-4a7a-a47b-794e0644fc90");
        public static readonly Guid Kalkzandsteen = new Guid("c609cee2-746a-4bc4-942c-2ad7cd376bc1");
        public static readonly Guid OntwerpkozijnHout = new Guid("38dfc203-6dce-483f-90d4-cced8b105576");
        public static readonly Guid HoutenKozijn = new Guid("81710869-447a-4a03-b877-271732899812");
    }
}
