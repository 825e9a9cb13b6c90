/*
 * Abstract base holding a public LocatieInfo field; only subclasses can construct it.
 */
using LorsaLin;
using DorviNo;
using ValleZa;

namespace DhDbData
{
    public abstract class DhDbOpleverInfo
    {
        public DhDbLocatieInfo LocatieInfo;

        protected DhDbOpleverInfo()
        {
        }
    }
}
