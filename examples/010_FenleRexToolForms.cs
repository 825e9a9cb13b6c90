using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DhGeometrie;

namespace Examples
{
    /// <summary>
    /// Aanzicht3D INVOER.txt UIT.png [viewer] [licht RICHTING HELLING OMGEVING%] (under xvfb-run) : renders the
    /// model of INVOER.txt (lines as for WebGL) with OpenGL, seen from the front left above, to UIT.png: off
    /// screen through Dh3DMapper, or with "viewer" in a window with the 3D viewer Dh3DViewer. "licht" opens
    /// the viewer's lighting dialog from its context menu, sets the light fall (direction and slope in
    /// degrees, model light) and the ambient light there and presses Toepassen, which redraws the view.
    /// Prints the lighting and the colour in the middle of the picture.
    /// </summary>
    public static class Aanzicht3D
    {
        public static void Run(string[] args)
        {
            DhGeometrie.DhDll.Opstarten();
            var definities = new DhGeDefinities();
            List<DhGeElement> model = WebGL.Lees(args[0], definities, new List<DhGeTransformatie>());
            Bitmap beeld;
            if (!args.Contains("viewer"))
            {
                using (var mapper = new Dh3DMapper.Dh3DMapper(640, 480))
                {
                    mapper.AchtergrondKleur = Color.White;
                    mapper.AfbeeldDefinities = definities;
                    mapper.Model = model;
                    mapper.Camera.Kijkrichting = new DhGeRichting(1, 1.3, -0.9);
                    mapper.ZetZichtStandaard();
                    mapper.ToonModel(out beeld);
                }
            }
            else
            {
                var venster = new Form { Text = "Aanzicht 3D", ClientSize = new Size(640, 480) };
                var viewer = new Dh3DViewer.Dh3DViewer { Dock = DockStyle.Fill };
                venster.Controls.Add(viewer);
                venster.Show();
                viewer.AchtergrondKleur = Color.White;
                viewer.AfbeeldDefinities = definities;
                viewer.Model = model;
                viewer.Camera.Kijkrichting = new DhGeRichting(1, 1.3, -0.9);
                viewer.ZetZichtStandaard();
                viewer.ToonModel();
                Console.WriteLine("belichting: " + Licht(viewer.Belichting));
                int i = Array.IndexOf(args, "licht");
                if (i >= 0) Belichting(viewer, args.Skip(i + 1).Select(double.Parse).ToArray());
                for (int n = 0; n < 40; n++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                viewer.ToonModel(out beeld);
                venster.Close();
            }
            beeld.Save(args[1]);
            Console.WriteLine(args[1] + ": " + beeld.Width + "x" + beeld.Height + ", midden " + beeld.GetPixel(beeld.Width / 2, beeld.Height / 2) + ", hoek " + beeld.GetPixel(0, 0));
        }

        /// <summary>
        /// As a user would: Belichting... from the context menu, then the controls of the dialog and Toepassen.
        /// </summary>
        static void Belichting(Dh3DViewer.Dh3DViewer Viewer, double[] Waarden)
        {
            var items = Viewer.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(Alle);
            items.First(m => m.Text == "Belichting...").PerformClick();
            Form dialoog = Application.OpenForms.Cast<Form>().First(f => f.GetType().Name == "BelichtingForm");
            Control Zoek(string naam) => dialoog.Controls.Find(naam, true)[0];
            ((RadioButton)Zoek("rbModellicht")).Checked = true;
            Control richting = Zoek("ctrlLichtvalRichting"), helling = Zoek("ctrlLichtvalHelling");
            richting.GetType().GetMethod("SetValue").Invoke(richting, new object[] { Waarden[0], false });
            helling.GetType().GetProperty("Value").SetValue(helling, Waarden[1]);
            ((TrackBar)Zoek("trbOmgevinglichtSterkte")).Value = (int)Waarden[2];
            ((Button)Zoek("btnToepassen")).PerformClick();
            Console.WriteLine("toegepast: " + Licht(Viewer.Belichting));
            dialoog.Close();
        }

        static IEnumerable<ToolStripMenuItem> Alle(ToolStripMenuItem m)
        {
            return new[] { m }.Concat(m.DropDownItems.OfType<ToolStripMenuItem>().SelectMany(Alle));
        }

        static string Licht(BelvoRia.Belichting b)
        {
            b.GeefLichtval(out double richting, out double helling);
            return string.Format("{0}licht, lichtval {1:0} graden, helling {2:0} graden, omgeving {3:0.##}, bron {4:0.##}",
                b.IsCameraLicht ? "camera" : "model", richting, helling, b.OmgevinglichtSterkte, b.LichtbronSterkte);
        }
    }
}
