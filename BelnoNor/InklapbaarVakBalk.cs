using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace BelnoNor
{
	/// <summary>Een balk met vakken die kunnen in/uitklappen
	/// De controls in de vakken worden v/h control zelf gemaakt door er
	/// in drag-en-drop te plaatsen op de UC waarvan deze class gebruikt wordt</summary>
	[ToolboxItem(true)]
	public class InklapbaarVakBalk : InklapbaarVakContainer
	{
		private int mHerschikBeginIndex;

		/// <summary>initialisatie van nieuwe object</summary>
		//
		public InklapbaarVakBalk()
		{
			InitializeComponent();

			Resize+=delegate
			{
				// A resize lays out from the index of the last open section found in the previous
				// layout, not from the top.
				HerschikVakken(mHerschikBeginIndex);
			};
		}

		/// <summary>component design</summary>
		//
		private void InitializeComponent()
		{
		}

		/// <summary>rekenschap van de veranderde klappen</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InklapbaarVakken_KlapstaatVeranderend(object sender, InklapbaarVak.KlapstaatCancelEventArgs e)
		{
			if((sender as InklapbaarVak).IsUitgeklapt)
			{
				// Kan niet als het laatste zichtbare vak wordt ingeklapt.
				if(mVakkenLijst.FindAll(EenVak => EenVak.IsUitgeklapt).Count==1)
				{
					e.Cancel=true;
				}
			}
			else
			{
				// Kan niet als er  een Gefixeerde of Disabled vak uitgeklapt is
				if(mVakkenLijst.Exists(EenVak => EenVak.IsUitgeklapt && (EenVak.IsGefixeerd || !EenVak.Enabled)))
					e.Cancel=true;
			}
		}

		/// <summary>rekenschap van de uitgeklapte veranderde klappen</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InklapbaarVakken_KlapstaatVeranderd(object sender, InklapbaarVak.KlapstaatEventArgs e)
		{
			InklapbaarVak Vak=sender as InklapbaarVak;

			if(Vak.IsUitgeklapt)
			{
				// Inklappen van alle vakken behalve deze
				mVakkenLijst.ForEach(delegate(InklapbaarVak EenVak)
				{
					// Closing the others here keeps the rule of exactly one open section after any
					// section opens.
					if(EenVak.IsUitgeklapt&&EenVak!=Vak)
						EenVak.IsUitgeklapt=false;
				});
			}
		}

		/// <summary>rekenschap van de veranderde klappen</summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void InklapbaarVakken_Herschik(object sender, InklapbaarVak.HerschikEventArgs e)
		{
			InklapbaarVak Vak=sender as InklapbaarVak;

			if(mVakkenLijst.IndexOf(Vak)>=0)
			{
				switch(e.Reden)
				{
					// A collapse triggers no relayout here; the section that opens in its place
					// raises its own relayout.
					case InklapbaarVak.HerschikEventArgs.HerschikReden.Inklappen:
						break;

					default:
						HerschikAlleVakken();
						break;
				}
			}
		}

		/// <summary>uitklapprocedure van de ingeklapte nodes</summary>
		/// <param name="Index"></param>
		public void Uitklappen(int Index)
		{
			if(Index<0||Index>=mVakkenLijst.Count)
				return;

			mVakkenLijst[Index].IsUitgeklapt=true;
		}

		/// <summary>binnentrede van het control toevoegen</summary>
		//
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);

			// De anchors in template terugkrabbelen
			e.Control.Anchor=(AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right);

			// Voeg de InklapbaarVak toe aan de lijst van de controls

			// Indien het een InklapbaarVak is
			if(e.Control is InklapbaarVak)
			{
				InklapbaarVak EenVak=(InklapbaarVak)e.Control;
				// Uitgeklapt als eerste
				EenVak.IsUitgeklapt=(mVakkenLijst.Count==0);
				// Voeg toe aan lijste
				mVakkenLijst.Add(EenVak);

				// Vakcontrol moet ook toegevoegd worden aan de lijst v/d controls van InklapbaarVakBalk
				if(EenVak.VakControl!=null)
				{
					// The section's content control becomes a sibling of the section, so adding it
					// re-enters OnControlAdded as a non-section control.
					Controls.Add(EenVak.VakControl);
				}

				// Manager
				EenVak.Herschik+=new InklapbaarVak.HerschikEventHandler(InklapbaarVakken_Herschik);
				EenVak.KlapstaatVeranderend+=new InklapbaarVak.KlapstaatVeranderendEventHandler(InklapbaarVakken_KlapstaatVeranderend);
				EenVak.KlapstaatVeranderd+=new InklapbaarVak.KlapstaatVeranderdEventHandler(InklapbaarVakken_KlapstaatVeranderd);

				// Herschikking: Alles
				HerschikAlleVakken();
			}
		}

		/// <summary>binnentrede van het control verwijderen</summary>
		//
		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);

			// Verwijder de InklapbaarVak van de lijst van de controls

			// Indien het een InklapbaarVak is
			if(e.Control is InklapbaarVak)
			{
				int Index=mVakkenLijst.IndexOf((InklapbaarVak)e.Control);

				if(Index>=0)
				{
					InklapbaarVak Vak=mVakkenLijst[Index];

					// Manager
					Vak.Herschik-=new InklapbaarVak.HerschikEventHandler(InklapbaarVakken_Herschik);
					Vak.KlapstaatVeranderend-=new InklapbaarVak.KlapstaatVeranderendEventHandler(InklapbaarVakken_KlapstaatVeranderend);
					Vak.KlapstaatVeranderd-=new InklapbaarVak.KlapstaatVeranderdEventHandler(InklapbaarVakken_KlapstaatVeranderd);

					// Uit lijst
					mVakkenLijst.RemoveAt(Index);

					// Vakcontrol moet ook verwijderd worden uit de lijst van
					// de controls van InklapbaarVakBalk
					Index=Controls.IndexOf(Vak.VakControl);

					if(Index>=0)
					{
						// The content control is removed only when it is still a child of this
						// panel.
						Controls.RemoveAt(Index);
					}

					// Indien het uitgeklapt was:
					//	Ander vakje moet uitgeklapt worden
					if(Vak.IsUitgeklapt)
					{
						// When the removed section was open, the first remaining section opens;
						// with none left the call returns without effect.
						Uitklappen(0);
					}

					// Herschikking: Alles
					HerschikAlleVakken();
				}
			}
		}

		/// <summary>constructieve invulling van het proces</summary>
		//
		protected override void HerschikVakken(int BeginIndex)
		{
			// Skipped during initialisation; EndInit performs the full layout.
			if(mInitialiserende)
				return;

			int VakHoogteSom=0;

			// Tel de hoogte van de vakken (niet de openstaande vakken) van de totale lijst zonder uitzondering
			mVakkenLijst.ForEach(delegate(InklapbaarVak EenVak)
			{
				// Som van de vaste hoogten van de vakken
				VakHoogteSom+=EenVak.Height;

				// Het InklapbaarVak dat uitgeklapt is, wordt hier tot herschikBeginIndex gemaakt
				if(EenVak.IsUitgeklapt)
					mHerschikBeginIndex=mVakkenLijst.IndexOf(EenVak);
			});

			// Hoogte van vakinhoud van het geopende vak (indien van toepassing)
			int VakGeopendHoogte=Height-2*(RandSpatiering+BorderSpatiering)-VakHoogteSom-(mVakkenLijst.Count-1)*VakkenSpatiering-VakSpatiering;

			// Initialisatie
			// In eerste instantie vertrek vanaf de bovenrand
			int LastBottom=0;

			// Begin niet bovenaan de lijst, zoek het InklapbaarVak juist boven het
			// InklapbaarVak waarvanaf BeginIndex geldt
			if(BeginIndex>0)
			{
				// Starting part-way reuses the bottom of the section above, or of its content when
				// that section is open.
				InklapbaarVak Vak=mVakkenLijst[BeginIndex-1];
				LastBottom=Vak.Bottom;
				Control Ctrl=Vak.VakControl;

				if(Ctrl!=null&&Vak.IsUitgeklapt)
				{
					LastBottom=Ctrl.Bottom;
				}
			}

			// Plaats de controls op de juiste positie
			for(int Index=BeginIndex; Index<mVakkenLijst.Count; Index++)
			{
				InklapbaarVak Vak=mVakkenLijst[Index];

				if(Index==0)
				{
					Vak.Top=RandSpatiering;		// Boven
				}
				else
				{
					Vak.Top=LastBottom+VakkenSpatiering;	// Onder het vorige vak
				}

				LastBottom=Vak.Bottom;

				Vak.Left=RandSpatiering;		// Tevens Left
				Vak.Width=Width-2*(RandSpatiering+BorderSpatiering);	// Tevens Breedte

				// Pas ook de vakcontrol aan ...
				Control ctrl=Vak.VakControl;

				// A negative remaining height hides the content instead of giving it an invalid
				// size, for instance when the panel is shorter than its headers.
				if(ctrl!=null&&Vak.IsUitgeklapt&&VakGeopendHoogte>=0)
				{
					// Show het vakceel
					ctrl.Show();
					// Plaats eronder
					ctrl.Top=Vak.Bottom+VakSpatiering;
					// Stel de hoogte in
					ctrl.Height=VakGeopendHoogte;
					LastBottom=ctrl.Top+VakGeopendHoogte;	// Tevens Bottom
					// Pas de plaatsing van het vakceel aan ...
					ctrl.Left=RandSpatiering;
					// Pas de breedte van het vakceel aan ...
					ctrl.Width=Width-2*(RandSpatiering+BorderSpatiering);
				}
				else if(ctrl!=null)
				{
					ctrl.Hide();
				}
			}
		}
	}
}
