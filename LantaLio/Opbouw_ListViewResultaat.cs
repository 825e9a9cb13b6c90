/*
 * Totals for the layer list: thickness and Rc_waarde as text, both empty until DhSchil fills them.
 */
namespace LantaLio
{
    public class Opbouw_ListViewResultaat
    {
        public Opbouw_ListViewResultaat()
        {
            this.Rc_waarde = "";
            this.Dikte = "";
        }

        public string Rc_waarde { get; set; }
        public string Dikte { get; set; }
    }
}
