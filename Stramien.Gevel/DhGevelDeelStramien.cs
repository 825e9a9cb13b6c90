using Stramien.Ruimte;
using DhStramien;
namespace Stramien.Gevel
{
    public class DhGevelDeelStramien
    {
       
      
        public DhStramien.DhIndelingStramien Stramien = null;
       
        /// <summary>
        /// All three flags start false and the constructor leaves them so; callers set them after
        /// construction.
        /// </summary>
        public bool IsVloer = false;
        public bool IsDak = false;
        public bool IsBinnenMuur = false;
        /// <summary>
        /// Stores the given stramien reference; a null argument leaves Stramien null.
        /// </summary>
        public DhGevelDeelStramien(DhStramien.DhIndelingStramien IndelingStramien)
        {
            this.Stramien = IndelingStramien;
          
        }
     
    }
}
