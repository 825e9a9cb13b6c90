using LorsaLin;
using EldaRio;

namespace DhGeometrieUI
{
    /// <summary>
    /// Onderwerp van de geometrie: de 2D-viewer met de boom van modeldefinities, die geopende
    /// geometriedocumenten toont, en het commando RDFEngine onder Instellingen.
    /// </summary>
    public class DhGeOnderwerp : EldaRioOnderwerp
    {
        public override void Opstarten()
        {
            DhGeometrie.DhDll.Opstarten();
            DhRegistratie.RegistreerOnderwerp(this, DhGeometrie.DhDll.GeefAssembly());
        }

        public override void InitialiseerDialoog(DhWinForm WinDialoog)
        {
            HoofdDialoog = WinDialoog;
            // Het menu Instellingen is van het documentonderwerp (032); zonder dat maakt dit onderwerp het.
            if (HoofdMenu["Instellingen"] == null)
            {
                HoofdMenu.Add(new DhCommando { Id = "Instellingen", Tekst = "Instellingen", TooltipTekst = "Instellingen", StatusbarTekst = "Instellingen menu" });
                HoofdMenu["Instellingen"].Add(this, null, null);
            }
            DhCommando Commando = DhGeometrieCommandos.RDFEngine();
            HoofdMenu.Add(Commando);
            Commando.Add(this, RDFEngineClick, RDFEngineUpdate);
            Dialoog.AddControl("DhGeometrieUI.DhGeom2DViewer", "2DViewer", "2D viewer", this, null);
        }

        private void RDFEngineClick(DhCommando Commando)
        {
            RDFEngine.EngineWrapper.Gebruiken = !RDFEngine.EngineWrapper.Gebruiken;
        }

        private void RDFEngineUpdate(DhCommando Commando)
        {
            Commando.Onderwerpen[this].Checked = RDFEngine.EngineWrapper.Gebruiken;
        }
    }
}
